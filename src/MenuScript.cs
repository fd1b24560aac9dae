/*
 * When PlayGame is called, loads the next scene in build order asynchronously and writes the
 * progress into a text object named LoadText.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuScript : MonoBehaviour
{
    AsyncOperation nextScene;
    bool nextScenePressed = false;
    Text loadText;
    float fakeLoadNumber = 0;
    void Start()
    {
        loadText = GameObject.Find("LoadText").GetComponent<Text>();
    }

    IEnumerator AsyncLoadNext() 
    {
        yield return null;

        //Begin to load the Scene you specify
        if (nextScene == null)
        {
            
            // The null check stops repeated PlayGame calls from starting a second load; each call
            // still runs its own coroutine watching the same operation.
            nextScene = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex + 1);
            nextScene.allowSceneActivation = true;
        }
        
        while(nextScene.isDone == false)
        {

            if (loadText != null)
            {
                // progress runs from 0 to 1, so 0.5 shows as 49.5; the label only reads 100% once
                // isDone is true.
                loadText.text = "Loading... " + (nextScene.progress * 99).ToString() + "%";
            }
            yield return null;
        }
        
         nextScene.allowSceneActivation = true;
        
        if (loadText != null)
        {
            loadText.text = "Loading... 100%";
        }

    }
    
    public void PlayGame() {

        nextScenePressed = true;
        StartCoroutine(AsyncLoadNext());
        
        if(nextScene != null && nextScene.isDone == true)
        {
            
            nextScene.allowSceneActivation = true;
        }
        

        

    }

    public void QuitGame() {
        Debug.Log("Quit");
        Application.Quit();
    }



}
