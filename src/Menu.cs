/*
 * Exposes the Animator's "IsOpen" bool as a property, stretches the panel to its anchors on Awake,
 * and can deactivate itself or an active object found by name.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{
    
    private Animator _animator;
    
    public bool IsOpen
    {
        get
        {
            return _animator.GetBool("IsOpen");
        }
        set
        {
            _animator.SetBool("IsOpen", value);
        }
    }
   
    public void Awake()
    {
       _animator = GetComponent<Animator>();
        
        RectTransform rectTransform = GetComponent<RectTransform>();

        // Zero offsets make the rect exactly fill its anchors.
        rectTransform.offsetMax = rectTransform.offsetMin = new Vector2(0, 0);
    }

    public void ResetObject()
    {
        gameObject.SetActive(false);
    }

    public void DisableObject(string gameObjectName)
    {
        GameObject foundObject = GameObject.Find(gameObjectName);

        if (foundObject != null && foundObject.activeSelf)
            foundObject.SetActive(false);
    }
}
