/*
 * Runs the end-of-level sequence once. Trigger stops the music, plays the win sound, shows the
 * result GUI and score, stores the best score and the unlocked level in PlayerPrefs, and after
 * screenDelay starts GoScene. TriggerAsSkip skips the display and the saving and goes straight to
 * GoScene. GoScene shows the next level's loading screen and loads that level, or loads endScene
 * when the current level is the last one or is not found among the available levels.
 */
using UnityEngine;
using System.Collections;

public class LevelResultGUI : MonoBehaviour
{

    public GameObject[] displayGUI;
    public GUIText scoreTextfield;
    public GameObject screen;
    public GUITexture stageTexture;
    public float screenDelay = 5;
    public float nextSceneDelay = 2;
    public LevelDataManager levelDataMng;
    public AudioClip winSound;
    public AudioSource musicToStop;

    private bool isTriggered;

    public void Update()
    {
        // The score text is redrawn every frame after the trigger, so later changes to
        // PlayerData.score show up.
        if (isTriggered && scoreTextfield)
        {
            scoreTextfield.text = "SCORE / " + PlayerData.score + "PTS";
        }
    }

    public void Trigger()
    {
        // isTriggered makes Trigger and TriggerAsSkip a one-shot pair, so whichever runs first
        // blocks both.
        if (isTriggered)
            return;

        isTriggered = true;

        if (musicToStop)
        {
            musicToStop.Stop();

            Object.Destroy(musicToStop);
        }

        if (winSound)
        {
            AudioSource.PlayClipAtPoint(winSound, this.transform.position);
        }
        foreach (GameObject go in displayGUI)
        {
            go.SetActiveRecursively(true);
        }

        if (scoreTextfield)
        {
            scoreTextfield.gameObject.SetActiveRecursively(true);
            scoreTextfield.text = "SCORE / " + PlayerData.score + "PTS";
        }

        LevelDataManager.LevelData[] levels = levelDataMng.getAvailableLevels();

        LevelDataManager.LevelData currentLevel = null;

        int index = 0;
        for (; index < levels.Length; index++)
        {
            if (levels[index].name == Application.loadedLevelName)
            {
                currentLevel = levels[index];
                break;
            }
        }

        // For example, if the current scene is the second available level, index is 1, the best
        // score is stored under level2score, and currentLevel is raised to at least 3.
        string key = "OutRun777.level" + (index + 1) + "score";

        if (PlayerData.score > PlayerPrefs.GetInt(key, 0))
        {
            PlayerPrefs.SetInt(key, PlayerData.score);
        }

        if (PlayerPrefs.GetInt("OutRun777.currentLevel", 1) < index + 2)
        {
            PlayerPrefs.SetInt("OutRun777.currentLevel", index + 2);
        }
        StartCoroutine("DisplayScreen");
    }

    public void TriggerAsSkip()
    {
        if (isTriggered)
            return;

        isTriggered = true;

        if (musicToStop)
        {
            musicToStop.Stop();

            Object.Destroy(musicToStop);
        }
        StartCoroutine("GoScene");
    }

    IEnumerator DisplayScreen()
    {
        yield return new WaitForSeconds(screenDelay);

        StartCoroutine("GoScene");
    }

    IEnumerator GoScene()
    {
        string nextScene = string.Empty;
        LevelDataManager.LevelData[] levels = levelDataMng.getAvailableLevels();
        for (int i = 0; i < levels.Length; i++)
        {
            print(levels[i].name + " " + Application.loadedLevelName + " " + (levels[i].name == Application.loadedLevelName));
            if (levels[i].name == Application.loadedLevelName)
            {
                if (i < levels.Length - 1)
                {
                    if (stageTexture)
                    {
                        // loadingTexture is indexed by the next level's position in the full
                        // levels array, not in the filtered list, so its entries must line up with
                        // levels.
                        stageTexture.texture = levelDataMng.loadingTexture[System.Array.IndexOf(levelDataMng.levels, levels[i + 1])];
                    }

                    if (screen)
                    {
                        screen.SetActiveRecursively(true);
                    }

                    // The wait happens inside the loop; afterwards the break ends the search with
                    // nextScene set.
                    yield return new WaitForSeconds(nextSceneDelay);

                    nextScene = levels[i + 1].name;
                }
                break;
            }
        }

        if (nextScene != string.Empty)
        {
            Application.LoadLevel(nextScene);
        }
        else
        {
            Application.LoadLevel(levelDataMng.endScene);
        }
    }
}
