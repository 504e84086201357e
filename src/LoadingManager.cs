/*
 * Builds a large scene over many frames so the loading panel keeps animating meanwhile. Start
 * switches cameras and the menu off. Update then runs a state machine: it instantiates genericBase
 * and counts the child records of each ParentManager under it, spends one idle frame, and
 * instantiates location. After that it takes each ParentManager child in turn and spawns its
 * recorded children, up to blockSize per frame. The counter loadingState and the flag donePart
 * decide when to move on. At the end it hides itself and the panel and calls MainManager.GoToGame
 * and MenuInit.Init(true).
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/*
 * Maneja la carga incremental
 */
public class LoadingManager : MonoBehaviour
{
    public GameObject genericBase;
    public GameObject location;
    public GameObject panelLoading;
    public Text txtLoading;
    public Image loadingProgress;

    /// <summary>
    /// Upper bound on children spawned per frame; a part with 250 records takes frames of 100, 100
    /// and 50.
    /// </summary>
    const int blockSize = 100;

    int dotsLoadingCounter;
    int dotsLoadingState;

    int loadingState;

    int objectsLoaded, objectsTotal;

    
    int partLoaded, partTotal;
    ParentManager currentParent;

    bool donePart;
    bool finishLoading;

    void Awake()
    {
        panelLoading.SetActive(true);
        objectsLoaded = 0;
        // Starts at 1, not 0, so the fill division never divides by zero; with 300 records in all,
        // the bar ends at 300/301.
        objectsTotal = 1;
        if (loadingProgress != null)
            loadingProgress.fillAmount = 0;
        dotsLoadingState = 0;
    }

    void Start()
    {
        loadingState = 0;

        if(CameraManager.Instance)
        {
            CameraManager.Instance.ActivateCameras(false);
        }

        if(MenuInit.Instance)
        {
            MenuInit.Instance.Init(false);
        }
    }

    void UpdateDotsLoadingState()
    {
        txtLoading.text = "LOADING";
        for (int i = 0; i < dotsLoadingState; i++)
            txtLoading.text += ".";

        // The dot count moves on every 10 frames and cycles from 0 to 3, so the label reads
        // LOADING, then LOADING., and so on up to LOADING... before starting again.
        dotsLoadingCounter++;
        if (dotsLoadingCounter == 10)
        {
            dotsLoadingCounter = 0;
            dotsLoadingState++;
        }
        if (dotsLoadingState > 3)
            dotsLoadingState = 0;
    }

    void UpdateProgressBar()
    {
        if (loadingProgress)
            loadingProgress.fillAmount = (float)objectsLoaded / objectsTotal;
    }

    void Update()
    {
        if (finishLoading)
        {
            // Disabling this object stops Update, so this hand-over runs once.
            this.gameObject.SetActive(false);
            panelLoading.SetActive(false);

            if (MainManager.Instance)
            {
                MainManager.Instance.GoToGame();
            }

            if (MenuInit.Instance)
            {
                MenuInit.Instance.Init(true);
            }

            return;
        }

        switch (loadingState)
        {
            case 0:
                {
                    // The field is overwritten with the instance, so later states read the
                    // children of the spawned copy.
                    genericBase = Instantiate(genericBase) as GameObject;
                    foreach (Transform t in genericBase.transform)
                    {
                        ParentManager p = t.GetComponent<ParentManager>();
                        if (p != null)
                        {
                            objectsTotal += p.childsInfo.Length;
                        }
                        else
                        {
                            Debug.LogError("ParentManager expected!");
                        }

                    }

                    ++loadingState;
                }
                break;

            case 1:
                {
                    ++loadingState;
                }
                break;

            case 2:
                {
                    if (location != null)
                    {
                        location = Instantiate(location) as GameObject;
                    }

                    // Left true into the first default frame, so that frame picks child 0 as its
                    // first part.
                    donePart = true;
                }
                break;

            default:
                {
                    // States from 3 on map to child index loadingState - 3; a genericBase with no
                    // children finishes at state 3.
                    if ((loadingState - 3) < genericBase.transform.childCount)
                    {
                        if (donePart)
                        {
                            donePart = false;
                            currentParent = genericBase.transform.GetChild(loadingState - 3).GetComponent<ParentManager>();
                            partLoaded = 0;
                            partTotal = currentParent.childsInfo.Length;
                        }
                        {
                            // A part whose record count is an exact multiple of blockSize spawns
                            // its last block, then sets donePart on the next frame, when the check
                            // matches at once.
                            for (int i = 0; i < blockSize; i++)
                            {
                                if (partLoaded == partTotal)
                                {
                                    donePart = true;
                                    break;
                                }
                                Transform newChild = Instantiate(currentParent.childsInfo[partLoaded].prefab) as Transform;
                                newChild.SetParent(currentParent.transform);
                                newChild.localPosition = currentParent.childsInfo[partLoaded].position;
                                newChild.localRotation = currentParent.childsInfo[partLoaded].rotation;
                                newChild.localScale = currentParent.childsInfo[partLoaded].scale;

                                objectsLoaded++;
                                partLoaded++;
                            }

                        }
                    }
                    else
                    {
                        finishLoading = true;
                    }
                }
                break;
        }

        UpdateDotsLoadingState();
        UpdateProgressBar();


        if (donePart)
            ++loadingState;
    }
}
