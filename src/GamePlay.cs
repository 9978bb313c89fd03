/*
 * Runs one mission scene from setup to result. Awake reads the current level and chosen taxi from
 * PlayerPrefs, then enables and places that level's mission objects and the taxi. Start places the
 * driver, sets up the mission, plays a random track and types out the instruction, which ends in
 * Play. StartDriving and StopDriving switch the player between the walking driver and the car.
 * Update counts down the mission timer, turns the guide arrow toward the current target and drives
 * the slow-motion side camera. Pickups lead to the LevelUp coroutine, and an expired timer leads
 * to the revive panel and then either a rewarded-ad extension or LevelFail.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Firebase;
using SIS;
using UnityEngine.Advertisements;
[AddComponentMenu("BoneCracker Games/Realistic Car Controller/AI/AI Controller")]
public class GamePlay : MonoBehaviour
{
    private RCC_Settings RCCSettingsInstance;
    /// <summary>
    /// Fetches RCC_Settings.Instance on first access and caches it, so Tilt, Stearing and Buttons
    /// all change the same settings object.
    /// </summary>
    private RCC_Settings RCCSettings { get { if (RCCSettingsInstance == null) RCCSettingsInstance = RCC_Settings.Instance; return RCCSettingsInstance; } }



    /// <summary>
    /// levelNo is 1-based because every mission lookup uses _Missions[levelNo - 1], so the stored
    /// CurrentLevel must be between 1 and _Missions.Length.
    /// </summary>
    public int levelNo = 1, taxiIndex;
    public static GamePlay ins { get; set; }
    /// <summary>
    /// One entry per level, set up in the Inspector and read through levelNo - 1.
    /// </summary>
    public Missions[] _Missions = new Missions[2];
    [Header("Control&Cameras")]
    public GameObject carControls, driverControls, driverWalkPad, carCamera;
    public GameObject carActionCamera;
    public Transform TaxiSideLerpPosition;
    [Header("Objects")]
    public GameObject[] Taxi;
    public GameObject driver;
    public GameObject humanControlTutorial_pnl, carControlTutorial_pnl;
    [Header("GUI")]
    public Button volumeBtn;
    public Sprite[] volImg;
    public GameObject Pause_pnl, instruction_pnl, rate_pnl, guide_pnl, getInCar_btn, getOutCar_btn;
    public Text timerTxt, instruction_txt, guide_txt;
    public Image loadingBar_img;
    [Header("Level UP")]
    public GameObject LevelUp_pnl;
    public GameObject levelUpStars;
    public GameObject revivePanel;
    public Text reward_txt;
    public Text timeBonus_txt, totalScore_txt, checkPointBouns_txt; 
    [Header("Level Fail")]
    public GameObject LevelFail_pnl;
    /// <summary>
    /// gameEnd gates the timer countdown in Update. isLevelComplete and isLevelFail stop LevelUp
    /// and LevelFail from both running for the same attempt.
    /// </summary>
    bool isLevelComplete, isLevelFail, gameEnd, gameStart;
    [HideInInspector]
    public bool TaxiCamRotate, isLoading, isDirectionalArrow, isFindBlackBox, isBlackBoxFound, isArrowBlue, isGiftPack, isTireCollectMission, isDeliveryMission, isActionCamera;
    [HideInInspector]
    public int ratePanelIndex, checkPointIndex = 0, boxIndex = 0, reward = 0, timeBonus;
    [Header("Sound Track")]
    public int audioNumber;
    public AudioClip[] tracks;
    AudioSource audioSource;
    [System.Serializable]
    public class Missions
    {
        public MissionType missionType;
        public GameObject levelToActivate;
        public GameObject[] checkPoints;
        public GameObject[] Boxes;
        public Transform[] boxPosition;
        public GameObject parkingPosition;
        public GameObject customer,customerCarryInHand;
        public Transform customerPoint;
        public Transform playerPosition, driverPosition;
        /// <summary>
        /// Remaining seconds. Update counts it down, and LevelUp rounds whatever is left into the
        /// time bonus.
        /// </summary>
        public float myTimer;
        public string instruction;
        public string passangerInstruction; // Any Message to Driver From Customer
        public string passangerDialog; //  Message to Driver From Customer When He collect
        public string driverDialog; //  Driver Message to Customer After Collect Customer
        


    }
    public enum MissionType
    {
        PakageDilevery,
        ArrowBlue,
        GiftPack,
        FindBlackBox,
        TireCollection
    }
    TaxiController _taxiControls;
    RCC_DashboardInputs rcc_dashbord;
    Character driverCharacter;
    public Button buttons;
    public Button steering;
    bool canPause = true;
    void Awake()
    {
        ins = this;
        levelNo = PlayerPrefs.GetInt("CurrentLevel");
        taxiIndex = PlayerPrefs.GetInt("CarSelected");
        // This must happen in Awake, before Start, so the level objects and taxi are already
        // active and placed when Start reads the taxi's components.
        _Missions[levelNo-1].levelToActivate.SetActive(true);
        Taxi[taxiIndex].SetActive(true);
        Taxi[taxiIndex].transform.SetPositionAndRotation(_Missions[levelNo - 1].playerPosition.position , _Missions[levelNo - 1].playerPosition.rotation);
        rcc_dashbord = FindObjectOfType(typeof(RCC_DashboardInputs)) as RCC_DashboardInputs;
    }
    IEnumerator Start()
    {
        driver.SetActive(true);
        driver.transform.SetPositionAndRotation(_Missions[levelNo - 1].driverPosition.position , _Missions[levelNo - 1].driverPosition.rotation);
        // Keeps the timer stopped while the instruction is shown. For a package delivery,
        // ActivateThingsAccordingToLevel clears the flag again a few lines later, so that
        // mission's timer runs from the start. For the other missions, Play clears it.
        gameEnd = true;
        TaxiCamRotate = false;
        isLoading = false;
        carControls.SetActive(false);
        audioSource = GetComponent<AudioSource>();
        // _taxiControls must be set before ActivateThingsAccordingToLevel, because every branch of
        // that method uses it.
        _taxiControls = Taxi[taxiIndex].GetComponent<TaxiController>();
        driverCharacter = driver.GetComponentInChildren<Character>();
        carCamera.GetComponent<RCC_Camera>().SetPlayerCar(Taxi[taxiIndex]);
        loadingBar_img.fillAmount = 0;
        ActivateThingsAccordingToLevel();

        if (tracks.Length > 0)
        {
            // Random.Range with ints excludes the upper bound. With 3 tracks it returns 0, 1 or 2,
            // and the loop plays only that one track.
            audioNumber = Random.Range(0, tracks.Length);
            for (int i = 0; i < tracks.Length; i++)
            {
                if (i == audioNumber)
                {
                    audioSource.clip = tracks[i];
                    audioSource.Play();
                }
            }
        }
        // InstructionTyping shows the instruction panel and calls Play itself if the player has
        // not already started.
        StartCoroutine(InstructionTyping());
        yield return new WaitForSeconds(0.05f);
    }

    // Update is called once per frame
    void Update()
    {
        if (!gameEnd)
        {
            // ConvertTimer shows the value before this frame's subtraction, and the countdown is
            // in scaled time, so pausing or slow motion also slows it.
            if (_Missions[levelNo - 1].myTimer > 0)
            {
                ConvertTimer();
                _Missions[levelNo - 1].myTimer -= Time.deltaTime;
            }
            else if (_Missions[levelNo - 1].myTimer <= 0)
            {
                // The timer is clamped at zero and the revive panel is re-enabled every frame.
                // This continues until NoRevive sets gameEnd or ifVideoWatched gives the timer 20
                // seconds.
                _Missions[levelNo - 1].myTimer = 0;
                revivePanel.SetActive(true);
            }
        }
        // ArrowBlue aims only while the arrow is enabled. GiftPack and TireCollection aim at the
        // current checkpoint whatever isDirectionalArrow is.
        if ((isDirectionalArrow && isArrowBlue) || isGiftPack || isTireCollectMission)
        {
            _taxiControls.dirctionalArrow.transform.LookAt(_Missions[levelNo - 1].checkPoints[checkPointIndex].transform);
        }
        if (isDirectionalArrow && isFindBlackBox)
        {
            _taxiControls.dirctionalArrow.transform.LookAt(_Missions[levelNo - 1].Boxes[boxIndex].transform);
        }
        if (isDirectionalArrow && isDeliveryMission)
        {
            _taxiControls.dirctionalArrow.transform.LookAt(_Missions[levelNo - 1].parkingPosition.transform);
        }
        

        // While TaxiCamRotate is set, time runs at 0.4 and the action camera eases toward
        // TaxiSideLerpPosition while looking at the taxi. Invoke runs on scaled time, so the 0.8 s
        // BackToNormal delay lasts about 2 real seconds.
        if (TaxiCamRotate)
        {
            Time.timeScale = 0.4f;
            carCamera.SetActive(false);
            carActionCamera.SetActive(true);
            carActionCamera.transform.LookAt(Taxi[taxiIndex].transform.position);
            carActionCamera.transform.position = Vector3.Lerp(carActionCamera.transform.position , TaxiSideLerpPosition.position , Time.deltaTime * 3);
            Invoke("BackToNormal", 0.8f);
        }

        if (isLoading)
        {
            // At 0.2 per scaled second, the bar goes from empty to full in 5 seconds.
            loadingBar_img.fillAmount += Time.deltaTime * 0.2f;
        }
    }

    /// <summary>
    /// Play is reached from a button or from InstructionTyping after its wait. It restores time and
    /// hides the instruction panel.
    /// </summary>
    public void Play()
    {
        Time.timeScale = 1;
        instruction_pnl.SetActive(false);
       
         // A package delivery shows only the driver controls, because its walk pad and car buttons
         // stay hidden and its timer is already running. Every other mission starts its timer
         // here.
         if (_Missions[levelNo - 1].missionType == MissionType.PakageDilevery)
        {
            driverControls.SetActive(true);
        }
    else
        {
            gameEnd = false;
            driverControls.SetActive(true);
            driverWalkPad.SetActive(true);
            getInCar_btn.SetActive(true);
            getOutCar_btn.SetActive(true);
        }
        
        // Shows an interstitial on every third level (3, 6, 9 and so on) unless the no_ads product
        // has been bought.
        if(levelNo % 3 == 0 && !SIS.DBManager.isPurchased("no_ads"))
            ConsoliAds.Instance.ShowInterstitial(0);
        
    }


    /// <summary>
    /// Sets the mission flag and arrow state for the level's missionType and shows or hides the
    /// taxi's carry drop point. The blocks are independent ifs, but only the block matching the
    /// level's single missionType runs.
    /// </summary>
    void ActivateThingsAccordingToLevel()
    {
        if (_Missions[levelNo-1].missionType == MissionType.PakageDilevery)
        {
            gameEnd = false;
            isDeliveryMission = true;
            _taxiControls.door_R.GetComponent<Animator>().SetBool("isOpen", true);
            _taxiControls.carryDropInCarPoint.gameObject.SetActive(true);
            driverWalkPad.SetActive(false);
            getInCar_btn.SetActive(false);
            getOutCar_btn.SetActive(false);
        }
         if(_Missions[levelNo - 1].missionType == MissionType.FindBlackBox)
        {
            int randomIndex = 0;
            isFindBlackBox = true;
            driver.GetComponentInChildren<Character>().deliveryBox.SetActive(false);
            // Both indices start at 0, so each draw can pick any element; with 3 boxes, boxIndex
            // becomes 0, 1 or 2. Both arrays need at least one element.
            boxIndex = Random.Range(boxIndex, _Missions[levelNo-1].Boxes.Length);
            randomIndex = Random.Range(randomIndex, _Missions[levelNo - 1].boxPosition.Length);
            _Missions[levelNo - 1].Boxes[boxIndex].SetActive(true);
            _Missions[levelNo - 1].Boxes[boxIndex].transform.position = _Missions[levelNo - 1].boxPosition[randomIndex].transform.position;
            isDirectionalArrow = true;
            _taxiControls.dirctionalArrow.SetActive(true);
            _taxiControls.carryDropInCarPoint.gameObject.SetActive(false);
        }
        if (_Missions[levelNo - 1].missionType == MissionType.ArrowBlue)
        {
            isArrowBlue = true;
            driver.GetComponentInChildren<Character>().deliveryBox.SetActive(false);
            _taxiControls.carryDropInCarPoint.gameObject.SetActive(false);
            isDirectionalArrow = true;
            _taxiControls.dirctionalArrow.SetActive(true);
        }
        if (_Missions[levelNo - 1].missionType == MissionType.GiftPack)
        {
            isGiftPack = true;
            isDirectionalArrow = true;
            // GiftPack activates its first checkpoint here. The later ones are revealed one at a
            // time by AfterCheckPointCollect.
            _Missions[levelNo - 1].checkPoints[checkPointIndex].SetActive(true);
            driver.GetComponentInChildren<Character>().deliveryBox.SetActive(false);
            _taxiControls.carryDropInCarPoint.gameObject.SetActive(false);
            _taxiControls.dirctionalArrow.SetActive(true);
        }
        if (_Missions[levelNo - 1].missionType == MissionType.TireCollection)
        {
            isTireCollectMission = true;

            driver.GetComponentInChildren<Character>().deliveryBox.SetActive(false);
            _taxiControls.carryDropInCarPoint.gameObject.SetActive(false);
            isDirectionalArrow = true;
            _taxiControls.dirctionalArrow.SetActive(true);

        }



    }

    public void StartDriving()
    {

        _taxiControls.isDriverInCar = true;

      // The first time the player drives, the car control tutorial is shown and the CarControlTU
      // flag is stored as 1. On later drives the car controls are enabled directly.
      if(PlayerPrefs.GetInt("CarControlTU") == 0)
        {
            PlayerPrefs.SetInt("CarControlTU",1);
            carControlTutorial_pnl.SetActive(true);
        }
      else
        {
            CarControlOn();
        }
       
        // Swaps from the driver's camera and controls to the car camera, hands the taxi to RCC and
        // unfreezes the rigidbody that StopDriving freezes.
        driverCharacter.cameraController.gameObject.SetActive(false);
        driverControls.SetActive(false);
        carCamera.SetActive(true);
        carCamera.GetComponent<RCC_Camera>().SetPlayerCar(Taxi[taxiIndex]);
        Taxi[taxiIndex].GetComponent<RCC_CarControllerV3>().canControl = true;
        Taxi[taxiIndex].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;

         if (_Missions[levelNo - 1].missionType == MissionType.PakageDilevery)
        {
            guide_pnl.SetActive(true);
            guide_txt.text = ("Follow The Arrow Point To Reach Where To Deliver Pizza!");
        }
        else if(_Missions[levelNo - 1].missionType == MissionType.FindBlackBox)
        {
            guide_pnl.SetActive(true);
            guide_txt.text = ("Find Black Box, If You Luck!");
        }
        else
        {
            guide_pnl.SetActive(true);
            guide_txt.text = ("Collect Points As Much You Can!");            
        }
        // GuidePanel hides the hint after 10 seconds of scaled time.
        Invoke("GuidePanel", 10f);
    }

    public void CarControlOn()
    {
        carControls.SetActive(true);
    }
    public void StopDriving()
    {
        _taxiControls.isDriverInCar = false;
        // FreezeAll keeps the taxi in place while the driver walks. StartDriving releases it
        // again.
        Taxi[taxiIndex].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
    }

    void GuidePanel()
    {
        guide_pnl.SetActive(false);
    }
    public void AfterCheckPointCollect()
    {
        // Last checkpoint reached: checkPointIndex equals Length - 1, so the stat adds the index
        // plus one, the number collected.
        if (_Missions[levelNo - 1].checkPoints.Length - 1 == checkPointIndex)
        {
            isDirectionalArrow = false;
            _taxiControls.dirctionalArrow.SetActive(false);
            if (_Missions[levelNo - 1].missionType == MissionType.ArrowBlue)
                PlayerPrefs.SetInt("ArrowBlue", PlayerPrefs.GetInt("ArrowBlue") + checkPointIndex + 1);
            else if (_Missions[levelNo - 1].missionType == MissionType.GiftPack)
                PlayerPrefs.SetInt("GiftPacks", PlayerPrefs.GetInt("GiftPacks") + checkPointIndex + 1);
            else if (_Missions[levelNo - 1].missionType == MissionType.TireCollection)
                PlayerPrefs.SetInt("TireCollected", PlayerPrefs.GetInt("TireCollected") + checkPointIndex + 1);

            StartCoroutine(LevelUp());

        }
        else
        {
            // Advances to the next checkpoint and activates it, and Update's arrow turns toward it
            // from the next frame.
            checkPointIndex++;
            _Missions[levelNo - 1].checkPoints[checkPointIndex].SetActive(true);
        }
    }
    public void AfterBoxCollect(GameObject box)
    {

        // Collecting any box ends the mission. A box without the BlackBox tag leaves
        // checkPointIndex at 0, so LevelUp pays only the base reward and the time bonus.
        isDirectionalArrow = false;
        _taxiControls.dirctionalArrow.SetActive(false);
        if (box.CompareTag("BlackBox")) 
        {
            isBlackBoxFound = true;
            // The found black box counts as one, for BlackBox and for the 350 bonus in LevelUp.
            checkPointIndex++;
            PlayerPrefs.SetInt("BlackBox", PlayerPrefs.GetInt("BlackBox") + checkPointIndex);
        }
        StartCoroutine(LevelUp());
    }

    IEnumerator InstructionTyping()
    {
        instruction_pnl.SetActive(true);
        instruction_txt.text = string.Empty;
        // Appends one character every 0.02 s with a click sound, so a 100-character instruction
        // takes about 2 s before the 10-second wait.
        foreach (char letter in _Missions[levelNo - 1].instruction.ToCharArray())
        {
            instruction_txt.text += letter;
            instruction_txt.gameObject.GetComponent<AudioSource>().Play();
            yield return new WaitForSeconds(0.02f);
        }
        yield return new WaitForSeconds(10f);
        // Starts the mission automatically if the player has not done so (Play closes the panel)
        // during the instruction.
        if (instruction_pnl.activeSelf)
        {
            instruction_pnl.SetActive(false);
            Play();
        }
    }

    public void ConvertTimer()
    {
        // Example: 125.7 s gives minutes 2 and seconds 5, shown as "02:05".
        float minutes = Mathf.Floor(_Missions[levelNo - 1].myTimer / 60);
        float seconds = Mathf.Floor(_Missions[levelNo - 1].myTimer % 60);
        string minuteS = minutes.ToString("00");
        string secondS = seconds.ToString("00");
        timerTxt.text = (minuteS + ":" + secondS);
    }

    public void TimeStop()
    {
        // This is the delayed step that PauseUnPause schedules.
        Time.timeScale = 0;
    }
    public void BackToNormal()
    {
        // Clears the flag so Update stops re-entering slow motion. The action camera is moved back
        // onto the car camera so the next side shot starts from there.
        TaxiCamRotate = false;
        carActionCamera.SetActive(false);
        carCamera.SetActive(true);
        carActionCamera.transform.position = carCamera.transform.position;
        Time.timeScale = 1f;
        
    }
    public void PauseUnPause()
    {
        // canPause doubles as the paused state: true means not paused.
        if (canPause)
        {
            canPause = false;
            Pause_pnl.SetActive(true);
            carControls.SetActive(false);
            audioSource.volume = 0.2f;
            // Time stops only after a 1 s delay so the pause panel can animate in; resuming within
            // that second cancels it.
            Invoke("TimeStop", 1f);
        }
        else if (!canPause)
        {
            canPause = true;
            CancelInvoke("TimeStop");
            Pause_pnl.SetActive(false);
            // Car controls come back only if the driver was in the car when the game was paused.
            carControls.SetActive(_taxiControls.isDriverInCar);
            audioSource.volume = 0.5f;
            Time.timeScale = 1f;
        }
    }

    public IEnumerator LevelUp()
    {
        print("Level Up");
        // Does nothing if LevelFail has already started, which keeps the two results exclusive.
        if (!isLevelFail)
        {
            gameEnd = true;
            isLevelComplete = true;
            isActionCamera = true;
            carControls.SetActive(false);
            // A package delivery keeps the driver's camera. Every other mission cuts to the taxi's
            // action camera, interrupts the driver after 2 s and triggers the cheer 2 s later.
            if (_Missions[levelNo - 1].missionType == MissionType.PakageDilevery)
            {
                driver.GetComponentInChildren<Character>().cameraController.gameObject.SetActive(true);
            }
            else
            {
                driver.GetComponentInChildren<Character>().cameraController.gameObject.SetActive(false);
                _taxiControls.actionCamera.SetActive(true);
                yield return new WaitForSeconds(2f);
                driver.GetComponentInChildren<Character>().InterruptInteraction();
                yield return new WaitForSeconds(2f);
                driver.GetComponentInChildren<Animator>().SetTrigger("WinCheer");
            }
            Taxi[taxiIndex].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
            guide_pnl.SetActive(false);
            carCamera.SetActive(false);
            yield return new WaitForSeconds(2f);
            if (LevelUp_pnl != null)
            {
                audioSource.volume = 0.4f;
               
                if (_Missions[levelNo - 1].missionType == MissionType.ArrowBlue || _Missions[levelNo - 1].missionType == MissionType.GiftPack || _Missions[levelNo - 1].missionType == MissionType.TireCollection)
                {
                    reward = 50;
                    timeBonus = Mathf.RoundToInt(_Missions[levelNo - 1].myTimer);
                    timeBonus_txt.text = timeBonus.ToString();
                    reward_txt.text = reward.ToString();
                    checkPointBouns_txt.text = ("75X" + (checkPointIndex + 1));
                    // Example: 50 + 37 s left + 75 x 4 checkpoints collected = 387.
                    reward = reward + timeBonus + (75 * (checkPointIndex + 1));
                    Score(reward);
                }
                else if (_Missions[levelNo - 1].missionType == MissionType.PakageDilevery)
                {
                    reward = 100;
                    timeBonus = Mathf.RoundToInt(_Missions[levelNo - 1].myTimer);
                    timeBonus_txt.text = timeBonus.ToString();
                    reward_txt.text = reward.ToString();
                    checkPointBouns_txt.text = ("75X" + checkPointIndex);
                    // The checkpoint bonus here uses checkPointIndex as it stands, without the +1
                    // the checkpoint missions add.
                    reward = reward + timeBonus + (75 * checkPointIndex);
                    Score(reward);
                }
                else if (_Missions[levelNo - 1].missionType == MissionType.FindBlackBox)
                {
                    reward = 120;
                    timeBonus = Mathf.RoundToInt(_Missions[levelNo - 1].myTimer);
                    timeBonus_txt.text = timeBonus.ToString();
                    reward_txt.text = reward.ToString();
                    if (isBlackBoxFound)
                    {
                        checkPointBouns_txt.text = ("350X" + checkPointIndex);
                        // Example: a found box sets checkPointIndex to 1, so 120 + 40 s left + 350
                        // x 1 = 510.
                        reward = reward + timeBonus + (350 * checkPointIndex);
                    }
                    else
                    {
                        checkPointBouns_txt.text = ("75X0");
                        reward = reward + timeBonus;
                    }
                    Score(reward);
                }
                // The score is credited before the panel opens, so totalScore_txt already shows
                // the new total when it appears.
                yield return new WaitForSeconds(0.01f);
                LevelUp_pnl.SetActive(true);
                // Disables every AudioSource, then turns this one, the music, back on.
                OffAllAudioSources();
                GetComponent<AudioSource>().enabled = true;
                GetComponent<AudioSource>().volume = 0.25f;

                yield return new WaitForSeconds(1.5f);
                _taxiControls.LevelUpStars.SetActive(true);

                
            }
            else
            {
                Debug.Log("Error! Level Up Panle Has Not Been Assign");
                yield return new WaitForSeconds(0);
            }
            // Analytics are reported after the panel is shown, or after the error log if no panel
            // is assigned.
            firebase.f_base.AnalyticsLevelUp();
        }
    }

    public IEnumerator LevelFail()
    {
        // Skipped if LevelUp already marked the level complete. The Lose animation plays 4 s in,
        // and the panel opens 2 s after that.
        if (!isLevelComplete)
        {
            if (LevelFail_pnl != null)
            {
                isLevelFail = true;
                gameEnd = true;
                carControls.SetActive(false);
                guide_pnl.SetActive(false);
                _taxiControls.actionCamera.SetActive(true);
                driverControls.SetActive(false);
                carCamera.SetActive(false);
                yield return new WaitForSeconds(2f);
                driver.GetComponentInChildren<Character>().InterruptInteraction();
                yield return new WaitForSeconds(2f);
                driver.GetComponentInChildren<Animator>().SetTrigger("Lose");
                yield return new WaitForSeconds(2f);
                audioSource.volume = 0.4f;
                LevelFail_pnl.SetActive(true);
                OffAllAudioSources();
                GetComponent<AudioSource>().enabled = true;

            }

            else
            {
                Debug.Log("Error! LevelFail Panel Has Not Been Assign");
            }
        }
    }
    public void OffAllAudioSources()
    {
        // Collects the AudioSources on active objects in the scene, this object's music included,
        // which is why both end coroutines re-enable their own source afterward.
        AudioSource[] all_audioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
        for (int i = 0; i < all_audioSources.Length; i++)
        {
            all_audioSources[i].enabled = false;
        }
    }
    public void NextLevel()
    {
        if (!SIS.DBManager.isPurchased("no_ads"))
            ConsoliAds.Instance.ShowInterstitial(1);
        // The level is recorded through LevelManger before the scene changes, so the selection
        // screen loads after the completion is stored.
        LevelManger.ins.LevelCompleted(3);
        SceneManager.LoadScene("LevelSelection");
    }
    public void MainMenu()
    {
        SceneManager.LoadScene(0); // Loading Mainmenu
    }

    public void Restart()
    {
        // Time.timeScale is global and carries over scene loads, so a pause or slow motion would
        // otherwise freeze or slow the reloaded scene.
        Time.timeScale = 1;
        if (!SIS.DBManager.isPurchased("no_ads"))
            ConsoliAds.Instance.ShowInterstitial(2);
        SceneManager.LoadScene("MainScene");
    }
    public void Score(int scoreVal)
    {
        // Adds the reward to the stored currency and shows the new balance, not just this level's
        // reward.
        PlayerData.AddCurrency(scoreVal);
        totalScore_txt.text = PlayerData.GetCurrency().ToString();
    }
    public void ResetPosition()
    {
        Taxi[taxiIndex].transform.position = _Missions[levelNo - 1].playerPosition.transform.position;
        Taxi[taxiIndex].transform.rotation = _Missions[levelNo - 1].playerPosition.transform.rotation;
    }
    public void triggerAudio()
    {
        // Toggles the global listener volume between 0 and 1. volImg[0] is shown while muted and
        // volImg[1] while sound is on.
        if (AudioListener.volume > 0)
        {
            AudioListener.volume = 0f;
            volumeBtn.GetComponent<Image>().sprite = volImg[0];
        }
        else
        {
            AudioListener.volume = 1f;
            volumeBtn.GetComponent<Image>().sprite = volImg[1];
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void rateUrl()
    {
        Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APP_ID");
    }


    public void moregames()
    {
        Application.OpenURL("itms://itunes.com/apps/exampledeveloper");
    }

    public void Tilt()
    {
        // Tilt steering leaves both mode buttons interactable. Stearing and Buttons each disable
        // the button for the mode they select.
        RCCSettings.useAccelerometerForSteering = true;
        RCCSettings.useSteeringWheelForSteering = false;
        steering.interactable = true;
        buttons.interactable = true;

    }

    public void Stearing()
    {
        RCCSettings.useAccelerometerForSteering = false;
        RCCSettings.useSteeringWheelForSteering = true;
        steering.interactable = false;
        buttons.interactable = true;
    }

    public void Buttons()
    {
        // With both RCC options off, steering falls back to the on-screen buttons.
        RCCSettings.useAccelerometerForSteering = false;
        RCCSettings.useSteeringWheelForSteering = false;
        buttons.interactable = false;
        steering.interactable = true;
    }

    public void RemoveAds()
    {
        IAPManager.PurchaseProduct("no_ads");
    }

    public void Revive()
    {
        // If no rewarded video is ready, nothing happens and the revive panel stays open.
        ShowAd();
    }
    public void ifVideoWatched()
    {
        revivePanel.SetActive(false);
        // gameEnd is still false, so Update resumes the countdown from 20 seconds.
        _Missions[levelNo - 1].myTimer = 20;
    }

    public void NoRevive()
    {
        // Setting gameEnd stops Update from reopening the revive panel before LevelFail runs.
        gameEnd = true;
        revivePanel.SetActive(false);
        StartCoroutine(LevelFail());
    }

    public void ShowAd(string zone = "rewardedVideo")
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = AdCallbackhanler;
                        
        // The ad is shown only if the zone is ready, and the result arrives through
        // AdCallbackhanler.
        if (Advertisement.IsReady(zone))
        {
            Advertisement.Show(zone, options);
        }
    }

    void AdCallbackhanler(ShowResult result)
    {
        // Only a finished video grants the revive. Skipped or failed results only log, leaving the
        // player on the revive panel.
        switch (result)
        {
        
            case ShowResult.Finished:
                ifVideoWatched();
                break;
            
            case ShowResult.Skipped:
                Debug.Log("Ad Skipped");
                break;
          
            case ShowResult.Failed:
                Debug.Log("Ad failed");
                break;
        }
    }
}
