/*
 * Drives a character selection screen: Awake hides lock icons for unlocked characters, scrolls the
 * list to one character and, when ads are removed, moves two buttons and discards the native ad
 * holders. If GlobalVariables asks for an unlock animation, UnlockNewCharacter plays it over about
 * 2.2 seconds, clears that flag and only then hides the new character's lock. SelectCharacter
 * takes a character index and either plays a locked animation and sound, or blocks input, may
 * request an interstitial and starts SelectCharacterCoroutine. That coroutine hides native ads and
 * particles and loads the "Level" scene 1.2 seconds later. State is shared through fields on
 * GlobalVariables, mainly the lock strings, the selected and last unlocked indices and the
 * ownership flags.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Character selection screen. listOfLevels, characterPositions and GlobalVariables.characterLocks
/// are all indexed by character index, and the code reads indices 0 to 8, so each list needs
/// at least nine entries in the same order.
/// </summary>
public class LevelSelectManager : MonoBehaviour
    {

       
        /// <summary>
        /// Each item must have a child named "LockImage" with an Image, plus an Animator holding
        /// the "CharacterUnlocked", "CharacterSelected" and "CharacterLocked" states that this
        /// class plays from time 0 on layer 0.
        /// </summary>
        public List<GameObject> listOfLevels;                               
        /// <summary>
        /// Its RectTransform anchoredPosition is set once in Awake so the list opens on a chosen
        /// character.
        /// </summary>
        public GameObject scrollRectHolder;                                
        /// <summary>
        /// Only x and y are used, as the scroll holder's anchoredPosition for the character with
        /// the same index; z is ignored.
        /// </summary>
        public Vector3[] characterPositions;                                
        /// <summary>
        /// Along with soundButton, this is only repositioned in Awake; nothing else in this class
        /// touches it.
        /// </summary>
        public GameObject homeButton;                                       
        public GameObject soundButton;                                       
        public GameObject currentLevelParticle;                               
        /// <summary>
        /// Switched on at the start of SelectCharacterCoroutine and not switched off anywhere in
        /// this class, since the scene is left soon after.
        /// </summary>
        public GameObject clickBlocker;                                                           
        /// <summary>
        /// Entries may be left null; SelectCharacterCoroutine skips them when turning the rest off.
        /// </summary>
        public GameObject[] particles;                                        
                                                                            
        /// <summary>
        /// Emptied in Awake when ads are removed, so HideNativeAds and ShowNativeAds then loop over
        /// nothing.
        /// </summary>
        public FacebookNativeAdMask[] nativeAdHolders;
        
        /// <summary>
        /// Awake is called when the script instance is being loaded.
        /// </summary>
        void Awake()
        {
            // CheckLevels always hides lock 0, and hides lock i for 1 to 8 when characterLocks[i]
            // holds the fixed string for that index and i is not lastUnlockedCharacterIndex, or
            // when allLevelsOwned is set. It must run first, because the branch below then decides
            // whether the last unlocked character's lock is hidden at once or after the unlock
            // animation.
            CheckLevels(); // Check weather levels need to be opened or not
                       
            // In callse new character is unlocked start the new character unlock animation
            if (GlobalVariables.playCharacterUnlockAnimation)
            { 
                // The coroutine keeps the new character's lock showing until its animation has
                // played, then hides it itself.
                StartCoroutine(UnlockNewCharacter());               
                // Scrolls to the newly unlocked character rather than the selected one, so the
                // animation happens in view. Example: with lastUnlockedCharacterIndex 3, the
                // holder moves to characterPositions[3].x, characterPositions[3].y.
                scrollRectHolder.GetComponent<RectTransform>().anchoredPosition = new Vector2(characterPositions[GlobalVariables.lastUnlockedCharacterIndex].x, characterPositions[GlobalVariables.lastUnlockedCharacterIndex].y);
            }         
            else // Set reqwuired position of scroll rect relative to character number
            {
                // No animation is pending, so the lock CheckLevels kept for the last unlocked
                // character is hidden here straight away.
                listOfLevels[GlobalVariables.lastUnlockedCharacterIndex].transform.Find("LockImage").GetComponent<Image>().enabled = false;                           
                // Without an animation, the list reopens on the character chosen last.
                scrollRectHolder.GetComponent<RectTransform>().anchoredPosition = new Vector2(characterPositions[GlobalVariables.selectedCharacterIndex].x, characterPositions[GlobalVariables.selectedCharacterIndex].y);
            }
         
            // In case removeads purchase is owned remove ads and increase height of Home and Sound button
            if(GlobalVariables.removeAdsOwned)
            {
                // Only y changes, to -100, with x read back from the same RectTransform so the
                // horizontal place is kept; the sound button gets the same treatment.
                homeButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(homeButton.GetComponent<RectTransform>().anchoredPosition.x, -100f);
                soundButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(soundButton.GetComponent<RectTransform>().anchoredPosition.x, -100f);
                // DestroyImmediate removes only the FacebookNativeAdMask components, not their
                // GameObjects. The array is then emptied, so a later HideNativeAds or ShowNativeAds
                // call touches no destroyed component.
                foreach (FacebookNativeAdMask currentAdHolder in nativeAdHolders)                              
                    DestroyImmediate(currentAdHolder);
                nativeAdHolders = new FacebookNativeAdMask[0];
            }        
        }

        /// <summary>
        /// Checks the levels and opens the appropriate levels for user accoring to the level index in GlobalVariables
        /// </summary>
        void CheckLevels()
        {
            // Set first level item visiability to false since it is unlocked by defaul.
            listOfLevels[0].transform.Find("LockImage").GetComponent<Image>().enabled = false;

            // Check if character is unlocked and if so remove level item lock
            if ((GlobalVariables.characterLocks[1] == "sugi" && GlobalVariables.lastUnlockedCharacterIndex != 1) || GlobalVariables.allLevelsOwned)
                listOfLevels[1].transform.Find("LockImage").GetComponent<Image>().enabled = false;
           
            // Check if character is unlocked and if so remove level item lock
            if ((GlobalVariables.characterLocks[2] == "bugi" && GlobalVariables.lastUnlockedCharacterIndex != 2) || GlobalVariables.allLevelsOwned)
                listOfLevels[2].transform.Find("LockImage").GetComponent<Image>().enabled = false;
          
            // Check if character is unlocked and if so remove level item lock
            if ((GlobalVariables.characterLocks[3] == "botko" && GlobalVariables.lastUnlockedCharacterIndex != 3) || GlobalVariables.allLevelsOwned)
              listOfLevels[3].transform.Find("LockImage").GetComponent<Image>().enabled = false;
           
            // Check if character is unlocked and if so remove level item lock
            if ((GlobalVariables.characterLocks[4] == "smotko" && GlobalVariables.lastUnlockedCharacterIndex != 4) || GlobalVariables.allLevelsOwned)
                listOfLevels[4].transform.Find("LockImage").GetComponent<Image>().enabled = false;
           
            // Check if character is unlocked and if so remove level item lock
            if ((GlobalVariables.characterLocks[5] == "tatko" && GlobalVariables.lastUnlockedCharacterIndex != 5) || GlobalVariables.allLevelsOwned)
                listOfLevels[5].transform.Find("LockImage").GetComponent<Image>().enabled = false;
          
            // Check if character is unlocked and if so remove level item lock
            if ((GlobalVariables.characterLocks[6] == "ratko" && GlobalVariables.lastUnlockedCharacterIndex != 6) || GlobalVariables.allLevelsOwned)
                listOfLevels[6].transform.Find("LockImage").GetComponent<Image>().enabled = false;
            
            // Check if character is unlocked and if so remove level item lock
            if ((GlobalVariables.characterLocks[7] == "bulatko" && GlobalVariables.lastUnlockedCharacterIndex != 7) || GlobalVariables.allLevelsOwned)
                listOfLevels[7].transform.Find("LockImage").GetComponent<Image>().enabled = false;

            // Check if character is unlocked and if so remove level item lock
            if ((GlobalVariables.characterLocks[8] == "bekrim" && GlobalVariables.lastUnlockedCharacterIndex != 8) || GlobalVariables.allLevelsOwned)
                listOfLevels[8].transform.Find("LockImage").GetComponent<Image>().enabled = false;
        }
                        
        //Start the new chcarter unlock annimation
        IEnumerator UnlockNewCharacter()
        {
            // Wait a bit
            yield return new WaitForSeconds(0.8f);

            // Play unlock sound
            SoundManager.PlaySound("CharacterUnlockedSound");

            // Wait for animation to play
            yield return new WaitForSeconds(0.4f);

            // Play character unlock animation
            listOfLevels[GlobalVariables.lastUnlockedCharacterIndex].GetComponent<Animator>().Play("CharacterUnlocked", 0, 0f);
            // Cleared once the animation has started, so a later Awake of this scene takes the
            // no-animation branch. The lock is hidden and the loading holder stops blocking
            // raycasts only one second later, about 2.2 seconds after the coroutine began.
            GlobalVariables.playCharacterUnlockAnimation = false;

            // Wait 
            yield return new WaitForSeconds(1f);

            // Get canvas object
            GameObject currentCanvas = GameObject.Find("Canvas");

            // Unblock loading screen canvas group
            currentCanvas.GetComponent<MenuManager>().loadingHolder.GetComponent<CanvasGroup>().blocksRaycasts = false;
            
            // Remove lock from ths current character lock holder
            listOfLevels[GlobalVariables.lastUnlockedCharacterIndex].transform.Find("LockImage").GetComponent<Image>().enabled = false;
        }

        /// <summary>
        /// Selects the character and either lanches the appropriate level or plays the disabled animation.
        /// </summary>
        /// <param name="index">Index.</param>
        public void SelectCharacter(int index)
        {
            // Stored before any lock check, so a tap on a locked character also changes the
            // selected index; an index outside 0 to 8 matches no case and does nothing else.
            GlobalVariables.selectedCharacterIndex = index;

            // Each case from 1 to 8 compares characterLocks at its own index with a fixed string
            // for that index, with allLevelsOwned overriding the check; a match follows the same
            // steps as case 0.
            switch (index)
            {
                // Index 0 has no lock check, matching CheckLevels, which always hides the first
                // lock.
                case 0:                    
                    SoundManager.PlaySound("CharacterSelected");
                    // Making the loading holder block raycasts stops further taps from starting a
                    // second selection while the scene change is under way.
                    GameObject.Find("Canvas").GetComponent<MenuManager>().loadingHolder.GetComponent<CanvasGroup>().blocksRaycasts = true;                                                                                
                   
                    // An interstitial is requested only when removeAdsOwned is false.
                    if (!GlobalVariables.removeAdsOwned)
                        ZenvirixCMS.Instance.ShowInterstitial(11);

                    // selectedCharacterIndex equals index here, so this animates the tapped item.
                    listOfLevels[GlobalVariables.selectedCharacterIndex].GetComponent<Animator>().Play("CharacterSelected", 0, 0f);
                    // Sound, input blocking and animation come first; the coroutine then delays
                    // the scene load by 1.2 seconds so the animation can be seen.
                    StartCoroutine(SelectCharacterCoroutine());
                    break;
                case 1:
                    
                    // Example: with characterLocks[1] holding "sugi", or allLevelsOwned true,
                    // character 1 is playable; any other value leads to the locked branch.
                    if (GlobalVariables.characterLocks[1] == "sugi" || GlobalVariables.allLevelsOwned)
                    {                        
                        SoundManager.PlaySound("CharacterSelected");
                        GameObject.Find("Canvas").GetComponent<MenuManager>().loadingHolder.GetComponent<CanvasGroup>().blocksRaycasts = true;                                     
                        
                        if(!GlobalVariables.removeAdsOwned)                        
                            ZenvirixCMS.Instance.ShowInterstitial(11);
                        
                        listOfLevels[GlobalVariables.selectedCharacterIndex].GetComponent<Animator>().Play("CharacterSelected", 0, 0f);
                        StartCoroutine(SelectCharacterCoroutine());
                    }
                    else
                    {                        
                        // A locked character only plays its locked animation and an error sound;
                        // no input is blocked and no scene loads, so the player can tap again.
                        listOfLevels[GlobalVariables.selectedCharacterIndex].GetComponent<Animator>().Play("CharacterLocked", 0, 0f);
                        SoundManager.PlaySound("WrongFruitBlenderedSound");
                    }
                        break;
                case 2:
                    
                    if (GlobalVariables.characterLocks[2] == "bugi" || GlobalVariables.allLevelsOwned)
                    {                        
                        SoundManager.PlaySound("CharacterSelected");
                      GameObject.Find("Canvas").GetComponent<MenuManager>().loadingHolder.GetComponent<CanvasGroup>().blocksRaycasts = true;                                                                                
                      
                        if(!GlobalVariables.removeAdsOwned)                        
                            ZenvirixCMS.Instance.ShowInterstitial(11);
                        
                        listOfLevels[GlobalVariables.selectedCharacterIndex].GetComponent<Animator>().Play("CharacterSelected", 0, 0f);
                      StartCoroutine(SelectCharacterCoroutine());
                    }
                    else
                    {                        
                        listOfLevels[GlobalVariables.selectedCharacterIndex].GetComponent<Animator>().Play("CharacterLocked", 0, 0f);
                        SoundManager.PlaySound("WrongFruitBlenderedSound");
                    }
                    break;
                case 3:
                    
                    // Same test at index 3; the lock strings are compared only here and in
                    // CheckLevels, so both places must use the same string for each index.
                    if (GlobalVariables.characterLocks[3] == "botko" || GlobalVariables.allLevelsOwned)
                    {                        
                        SoundManager.PlaySound("CharacterSelected");
                      GameObject.Find("Canvas").GetComponent<MenuManager>().loadingHolder.GetComponent<CanvasGroup>().blocksRaycasts = true;                                                                                
                      
                        if(!GlobalVariables.removeAdsOwned)                        
                            ZenvirixCMS.Instance.ShowInterstitial(11);
                        
                        listOfLevels[GlobalVariables.selectedCharacterIndex].GetComponent<Animator>().Play("CharacterSelected", 0, 0f);
                        StartCoroutine(SelectCharacterCoroutine());
                    }
                    else
                    {                        
                        listOfLevels[GlobalVariables.selectedCharacterIndex].GetComponent<Animator>().Play("CharacterLocked", 0, 0f);
                        SoundManager.PlaySound("WrongFruitBlenderedSound");
                    }
                     break;
                case 4:
                    
                    if (GlobalVariables.characterLocks[4] == "smotko" || GlobalVariables.allLevelsOwned)
                    {                        
                        SoundManager.PlaySound("CharacterSelected");
                      GameObject.Find("Canvas").GetComponent<MenuManager>().loadingHolder.GetComponent<CanvasGroup>().blocksRaycasts = true;                                                                                
                      
                        if(!GlobalVariables.removeAdsOwned)                        
                            ZenvirixCMS.Instance.ShowInterstitial(11);
                        listOfLevels[GlobalVariables.selectedCharacterIndex].GetComponent<Animator>().Play("CharacterSelected", 0, 0f);
                      StartCoroutine(SelectCharacterCoroutine());
                    }
                    else
                    {                        
                        listOfLevels[GlobalVariables.selectedCharacterIndex].GetComponent<Animator>().Play("CharacterLocked", 0, 0f);
                        SoundManager.PlaySound("WrongFruitBlenderedSound");
                    }
                    break;
                case 5:
                    
                    if (GlobalVariables.characterLocks[5] == "tatko" || GlobalVariables.allLevelsOwned)
                    {                        
                        SoundManager.PlaySound("CharacterSelected");
                      GameObject.Find("Canvas").GetComponent<MenuManager>().loadingHolder.GetComponent<CanvasGroup>().blocksRaycasts = true;                                                                                
                      
                        if(!GlobalVariables.removeAdsOwned)                        
                            ZenvirixCMS.Instance.ShowInterstitial(11);
                        
                        listOfLevels[GlobalVariables.selectedCharacterIndex].GetComponent<Animator>().Play("CharacterSelected", 0, 0f);
                      StartCoroutine(SelectCharacterCoroutine());
                    }
                    else
                    {                        
                        listOfLevels[GlobalVariables.selectedCharacterIndex].GetComponent<Animator>().Play("CharacterLocked", 0, 0f);
                        SoundManager.PlaySound("WrongFruitBlenderedSound");
                    }
                     break;
                case 6:
                    
                    if (GlobalVariables.characterLocks[6] == "ratko" || GlobalVariables.allLevelsOwned)
                    {                        
                        SoundManager.PlaySound("CharacterSelected");
                      GameObject.Find("Canvas").GetComponent<MenuManager>().loadingHolder.GetComponent<CanvasGroup>().blocksRaycasts = true;                                                                                
                      
                        if(!GlobalVariables.removeAdsOwned)                        
                            ZenvirixCMS.Instance.ShowInterstitial(11);
                        
                        listOfLevels[GlobalVariables.selectedCharacterIndex].GetComponent<Animator>().Play("CharacterSelected", 0, 0f);
                      StartCoroutine(SelectCharacterCoroutine());
                    }
                    else
                    {                        
                        listOfLevels[GlobalVariables.selectedCharacterIndex].GetComponent<Animator>().Play("CharacterLocked", 0, 0f);
                        SoundManager.PlaySound("WrongFruitBlenderedSound");
                    }
                    break;
                case 7:
                    
                    if (GlobalVariables.characterLocks[7] == "bulatko" || GlobalVariables.allLevelsOwned)
                    {                        
                        SoundManager.PlaySound("CharacterSelected");
                      GameObject.Find("Canvas").GetComponent<MenuManager>().loadingHolder.GetComponent<CanvasGroup>().blocksRaycasts = true;                                                                                
                      
                        if(!GlobalVariables.removeAdsOwned)                        
                            ZenvirixCMS.Instance.ShowInterstitial(11);
                        listOfLevels[GlobalVariables.selectedCharacterIndex].GetComponent<Animator>().Play("CharacterSelected", 0, 0f);
                      StartCoroutine(SelectCharacterCoroutine());
                    }
                    else
                    {                        
                        listOfLevels[GlobalVariables.selectedCharacterIndex].GetComponent<Animator>().Play("CharacterLocked", 0, 0f);
                        SoundManager.PlaySound("WrongFruitBlenderedSound");
                    }
                    break;
                case 8:
                    
                    // Index 8 is the last case; a higher index changes selectedCharacterIndex and
                    // nothing else.
                    if (GlobalVariables.characterLocks[8] == "bekrim" || GlobalVariables.allLevelsOwned)
                    {                        
                        SoundManager.PlaySound("CharacterSelected");
                      GameObject.Find("Canvas").GetComponent<MenuManager>().loadingHolder.GetComponent<CanvasGroup>().blocksRaycasts = true;                                                                                
                      
                        if(!GlobalVariables.removeAdsOwned)                        
                            ZenvirixCMS.Instance.ShowInterstitial(11);
                        
                        listOfLevels[GlobalVariables.selectedCharacterIndex].GetComponent<Animator>().Play("CharacterSelected", 0, 0f);
                      StartCoroutine(SelectCharacterCoroutine());
                    }
                    else
                    {                        
                        listOfLevels[GlobalVariables.selectedCharacterIndex].GetComponent<Animator>().Play("CharacterLocked", 0, 0f);
                        SoundManager.PlaySound("WrongFruitBlenderedSound");
                    }
                    break;
            }

        }

        /// <summary>
        /// Launches the level specified by the "selected character so that it is linkeed to the level index"  Also disables all other particles in level list item.
        /// </summary>
      IEnumerator SelectCharacterCoroutine() {
          
          // The click blocker goes up before anything waits, so taps during the 1.2 second delay
          // are caught.
          clickBlocker.SetActive(true);                                                                            
         
          // Native ads are torn down before the scene change; if ads were removed in Awake the
          // array is empty and this does nothing.
          HideNativeAds();
                                 
          // Particles are switched off so only the selection animation shows during the wait.
          for (int i = 0; i < particles.Length; i++)
              if (particles[i] != null)
                 particles[i].SetActive(false);          
          
          // Delay before loading, giving the CharacterSelected animation time to play.
          yield return new WaitForSeconds(1.2f);

          // Set just before LoadSceneWithLoading is called, so it is already true when that call
          // runs.
          GlobalVariables.playLoadingDepart = true;                                         

          // The object named "Canvas" must carry a MenuManager. The scene name is fixed to "Level"
          // whichever character was chosen, so the choice reaches the next scene only through
          // selectedCharacterIndex.
          GameObject.Find("Canvas").GetComponent<MenuManager>().LoadSceneWithLoading("Level");
      }
       

      /// <summary>
      /// Stops each holder's visibility checking first and then removes its ad; with an empty array
      /// nothing is called.
      /// </summary>
      public void HideNativeAds()
      {
          foreach (FacebookNativeAdMask currentAdHolder in nativeAdHolders)
          {
              currentAdHolder.StopCheckingVisibility();
              currentAdHolder.RemoveAdCompletly();
          }
      }

      /// <summary>
      /// Restarts visibility checking on each holder after a 0.5 second delay; with an empty array
      /// it does nothing, and nothing in this class calls it.
      /// </summary>
      public void ShowNativeAds()
      {
          foreach (FacebookNativeAdMask currentAdHolder in nativeAdHolders)
              currentAdHolder.StartCheckingVisibilityAfterDelay(0.5f);
      }
                               
    }
