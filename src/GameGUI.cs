//**********UTF-8 文件格式***********//
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;

/// <summary>
/// Drives the battle screen for the local player. It wires server command callbacks, switches
/// between the animation and operate phases, and builds the skill pie menu from the player's arm
/// list. It turns skill button presses into keyframes held by frameMgr and serialises those
/// keyframes into the cmd 5105 submit request. Most methods read and write the shared Game
/// singleton.
/// </summary>
public class GameGUI : MonoBehaviour
{
    public UIAnchor motherAnchor;
    public UIAnchor displayAnchor;
    public UIImageButton submitBtn;
    public GameObject skillDetail;
    public UILabel skillDetailLabel;
    public GameObject _skillBtnRoot;
    /// <summary>
    /// Fixed pool of 20 pie-menu buttons built by InitPieMenu; a skill's slot is the index returned
    /// by getSkillOrder, so that index must stay within 0..19.
    /// </summary>
    PieMenuSkillButton[] _skillBtns = null;
    /// <summary>
    /// Its scale is recomputed from the screen aspect ratio in Start, and its tween and event
    /// target are pointed at the chat view created there.
    /// </summary>
    public UIButtonTween openChatVBtn;
    public UILabel[] chatLabels;
    public GameObject exitBtn;
    /// <summary>
    /// The current ship and its controller come from shipMgr in Start; almost every method here
    /// dereferences the controller without a null check, so a ShipManager must exist.
    /// </summary>
    GameObject currentShip;
    ShipController currentShipController;
    /// <summary>
    /// Heading sent with each submitted keyframe. It starts as the ship's forward vector and is
    /// then replaced by the tail direction of the last submitted move path, so it carries over from
    /// one submit to the next.
    /// </summary>
    Vector3 lastDirection;
    /// <summary>
    /// Ship state captured by doFinish when the operate phase starts; Submit restores the ship to
    /// it after sending, undoing any state changes previewed while planning.
    /// </summary>
    State originalShipState;
    public FrameManager frameMgr;
    public CameraController cameraCtr;
    public Cam_45Controller cam45Ctr;
    public ShipManager shipMgr;
    public ContinueSkillManager csMgr;
    public DrawLineComponent drawLineCom;
    public FireComponent fireCom;
    public SonarComponent sonarCom;
    public TorpedoComponent torpedoCom;
    public SonarBuoyComponent sonarBuoyCom;
    public DivingComponent divingCom;
    public FloatingComponent floatingCom;
    public flagController flagCom;
    public AddO2Component addO2Com;
    public UIWarSettlement warSettlement;
    /// <summary>
    /// Skill component whose targeting is still waiting for Ok or Cancel; null means no skill is
    /// pending, which lets Update draw the move line and OnSelect accept a new skill.
    /// </summary>
    OperateComponent currentOpCom = null;
    /// <summary>
    /// Latest submit confirmation dialog, kept so Submit can auto-cancel it when the submit comes
    /// from the timer instead of the dialog.
    /// </summary>
    TipView submitTipView;
    public AniMoveCenterToUp aniMove;

    GameObject tipViewPrefab;
    PhaseAniController phaseAniController;

    public UIImageButton showWarInforBtn;
    GameObject warInforViewPrefab;
    GameObject settingViewPrefab;
    GameObject chatViewPrefab;

    /// <summary>
    /// Tool id chosen in buyTool and read later by sureBuyTool, once the player confirms the
    /// purchase dialog.
    /// </summary>
    int toolIdToBuy = 0;
    /// <summary>
    /// Set when a 6002 purchase succeeds, so that the next 5201 callback rebuilds the pie menu only
    /// once with the new depot counts.
    /// </summary>
    bool isAfterBuying = false;
    /// <summary>
    /// True only between doFinish and Submit, while the player may plan moves and skills; most
    /// input handlers return early when it is false.
    /// </summary>
    bool isControlling = false;

    /// <summary>
    /// Set through EventHand; while true, Update skips all world input so touches on UI widgets do
    /// not also steer the ship or camera.
    /// </summary>
    bool bNGUIEvent = false;

    /*
 * 
 * CD5531重连协议
 * 
 * */
    bool isCB5106 = false;
    bool isCB5531 = false;

    bool musicSwitch;

    /// <summary>
    /// True from the reconnect request in Start until ReconnectionInit finishes; it stops
    /// Callback5106 and StartAni from running their normal phase setup in the meantime.
    /// </summary>
    bool reConnecting = false;
    /// <summary>
    /// Timer value taken when the 5531 reply arrives; ReconnectionInit subtracts it from the
    /// current timer to charge the waiting time against the phase's remaining time.
    /// </summary>
    float reConnectingYeltTime;

    void Awake()
    {
        // Prefabs are loaded once here and then instantiated on demand by the dialog and view
        // methods.
        tipViewPrefab = Resources.Load("UI/Tips/TipView") as GameObject;
        warInforViewPrefab = Resources.Load("UI/Views/WarInforView") as GameObject;
        settingViewPrefab = Resources.Load("UI/Views/SettingViewCombat") as GameObject;
        chatViewPrefab = Resources.Load("UI/Views/ChatView") as GameObject;
        flagCom = GetComponent<flagController>();
        // Falls back to a component on the same object only when no AddO2Component was assigned in
        // the inspector.
        if (addO2Com == null)
        {
            addO2Com = GetComponent<AddO2Component>();
        }
        phaseAniController = GetComponent<PhaseAniController>();
        Game.getGame().inGame = true;
    }

    void Start()
    {

        // Registers this screen on the singleton before any server reply can arrive, since other
        // code reaches the GUI through Game.gameGUI.
        Game.getGame().gameGUI = this;
        Game.getGame().setCurFirstInGameStep(QuitFlag.QF_FirstBattle);
        // Assigning the property to itself runs its setter again with the stored value, which
        // applies the saved music volume in this scene.
        Game.getGame().MusicVolume = Game.getGame().MusicVolume;
        if (Game.getGame().currentDevice == DeviceType.pad)
        {
            // Width grows with the aspect ratio. On a 4:3 pad, 800*1.333-636 gives about 431; on a
            // 16:9 phone branch, 800*1.778-600 gives about 822.
            openChatVBtn.transform.localScale = new Vector3(800 * ((float)Screen.width / Screen.height) - 636, 70, 1);
        }
        else
        {
            openChatVBtn.transform.localScale = new Vector3(800 * ((float)Screen.width / Screen.height) - 600, 70, 1);
        }

        // The chat view is created hidden under the root anchor, and the chat button is bound to
        // it so that pressing the button tweens it open.
        ChatView cv = NGUITools.AddChild(motherAnchor.gameObject, chatViewPrefab).GetComponent<ChatView>();
        openChatVBtn.tweenTarget = cv.gameObject;
        openChatVBtn.eventReceiver = cv.gameObject;

        if (shipMgr == null)
        {
            shipMgr = this.gameObject.GetComponent<ShipManager>();
        }
        if (shipMgr != null)
        {
            // init must run before getCurrentShip and getCurShipController, because this screen
            // caches the ship and its controller from them.
            shipMgr.init(this);
            currentShip = shipMgr.getCurrentShip();
            currentShipController = shipMgr.getCurShipController();
            lastDirection = currentShip.transform.forward;

        }
        currentOpCom = null;
        isControlling = false;

        // Asks the server for command 5901 with the ship and battle ids; the matching callback is
        // empty, so this screen does nothing with the reply.
        send5901();

        disableAllSkills();
        SubmitButtonEnabled(false);
        // Resets the frame manager and every skill component so no keyframes or aim markers carry
        // over into the first phase.
        cleanUp();
        // The slider time is the server wait time in whole seconds plus 2; a wait of 5000 ms gives
        // 7.
        aniMove.EnabledSlider(true, 2 + (Game.getGame().info5104._waitTime / 1000));

        // A connect type of 1 means this battle is being rejoined: the state is requested with
        // 5531, and phase setup is left to DelayReconnectionInit until both replies are in.
        if (Game.getGame().info5500._connectType == 1)
        {
            send5531();
            StartCoroutine(DelayReconnectionInit());
            reConnecting = true;
        }

        // Builds the 20 hidden skill buttons that UpdatePopUp later shows and labels.
        InitPieMenu();
        recountChatLabels();
        _isStopPlayWaterMusic = false;
        _isStopPlayBackgroundMusic = false;
        //播放背景音乐
        StartCoroutine(PlayBackgroundMusic(3.0f));
        //播放水聲
        StartCoroutine(PlayWaterMusic(13.0f));
	}

    /// <summary>
    /// Setting these flags stops the matching music loop the next time its coroutine starts; a
    /// sound already playing is not interrupted.
    /// </summary>
    private bool _isStopPlayBackgroundMusic;
    private bool _isStopPlayWaterMusic;

    void OnEnable()
    {
        // Callbacks are registered in OnEnable and removed in OnDisable in matching pairs, so a
        // disabled screen receives no server replies and no chat updates.
        Game.getGame().updateChatEvent += changeChatLabels;

        Game.getGame().setDelegate(5105, callback5105);
        Game.getGame().setDelegate(5106, Callback5106);
        Game.getGame().setDelegate(5107, callBack5107);
        Game.getGame().setDelegate(5118, Callback5118);
        Game.getGame().setDelegate(5201, callBack5201);
        Game.getGame().setDelegate(5510, callBack5510);
        Game.getGame().setDelegate(5901, callBack5901);
        Game.getGame().setDelegate(5407, callBack5407);
        Game.getGame().setDelegate(6002, callBack6002);
        Game.getGame().setDelegate(5531, Callback5531);
    }

    void OnDisable()
    {
        Game.getGame().updateChatEvent -= changeChatLabels;

        Game.getGame().cancelDelegate(5105, callback5105);
        Game.getGame().cancelDelegate(5106, Callback5106);
        Game.getGame().cancelDelegate(5107, callBack5107);
        Game.getGame().cancelDelegate(5118, Callback5118);
        Game.getGame().cancelDelegate(5201, callBack5201);
        Game.getGame().cancelDelegate(5510, callBack5510);
        Game.getGame().cancelDelegate(5901, callBack5901);
        Game.getGame().cancelDelegate(5407, callBack5407);
        Game.getGame().cancelDelegate(6002, callBack6002);
        Game.getGame().cancelDelegate(5531, Callback5531);        
    }

	/// <summary>
	/// Each frame, unless a UI widget is taking the input, this passes input to the pending aiming
	/// components, re-enables the cameras, feeds the flag component, and turns the move-path line
	/// on only while planning with no skill pending.
	/// </summary>
	void Update () {
        if (!bNGUIEvent)
        {

            //fire
            if (currentOpCom != null)
            {
                // All three aiming components receive the event whenever any skill is pending;
                // each is expected to act only when it is the one that was started.
                fireCom.OnEvent();
                torpedoCom.OnEvent();
                sonarBuoyCom.OnEvent();
            }

            //camera
            setAllCameraEnable(true);

            //flag
            flagCom.OnEvent(!bNGUIEvent);

            //drawLine
            if (currentOpCom == null && isControlling)
            {
                drawLineCom.drawLine(true);
            }
            else
            {
                drawLineCom.drawLine(false);
            }
        }	
	}

    /*
     * 背景音乐
     */
    IEnumerator PlayBackgroundMusic(float time)
    {//加到10会有延时现象
        if (_isStopPlayBackgroundMusic)
        {
            yield break;
        }
        yield return new WaitForSeconds(time);
        float nMusicTime = 0;
        if (Game.getGame().info5900._mapId == 101)
        {
            nMusicTime = Game.getGame().playMusic(enumMusic.hot1, false);
        }
        else
        {
            nMusicTime = Game.getGame().playMusic(enumMusic.ice1, false);
        }
        yield return new WaitForSeconds(nMusicTime);

        if (Game.getGame().info5900._mapId == 101)
        {
            nMusicTime = Game.getGame().playMusic(enumMusic.hot2, false);
        }
        else
        {
            nMusicTime = Game.getGame().playMusic(enumMusic.ice2, false);
        }

        yield return new WaitForSeconds(nMusicTime);

        // Each cycle starts a new coroutine instead of looping, so setting
        // _isStopPlayBackgroundMusic ends the chain at the next start.
        StartCoroutine(PlayBackgroundMusic(0.1f));
    }

    /*
     * 水聲
     */
    IEnumerator PlayWaterMusic(float time)
    {//加到10会有延时现象
        if (_isStopPlayWaterMusic)
        {
            yield break;
        }
        yield return new WaitForSeconds(time);

        if (currentShipController.shipState == State.onWater)
        {
            Game.getGame().playSound(this.audio, enumSound.onWater);
        }
        else
        {
            Game.getGame().playSound(this.audio, enumSound.underWater);
        }
        yield return new WaitForSeconds(13.0f);

        StartCoroutine(PlayWaterMusic(0.0f));
    }

    void notOpen()
    {
        // Shows a one-button dialog built from a freshly loaded prefab rather than the cached
        // tipViewPrefab.
        GameObject tipPrefab = Resources.Load("UI/Tips/TipView") as GameObject;
        TipView tView = NGUITools.AddChild(motherAnchor.gameObject, tipPrefab).GetComponent<TipView>();
        tView.initTipView(TipType.MessageWith1Button, Localization.instance.Get("Public_Tip"), Localization.instance.Get("Public_NotFinished"), Localization.instance.Get("Public_Sure"), string.Empty);
    }

    /// <summary>
    /// Enters the animation phase. The slider is given the phase length in whole seconds: the cast
    /// binds to time before the division, so 15000 gives 15.
    /// </summary>
    void StartAni(long time)
    {
        Game.getGame().gameState = GameStateType.GAME_STATE_TYPE_ANI;//5531中此阶段结算时间要减1秒
        aniMove.AniEnd((int)time / 1000);
        // While reconnecting, the ship manager's ReconnectionInit sets up the playback, so initAni
        // is skipped here.
        if (!reConnecting)
        {
            shipMgr.initAni();
        }
        HideCDProgressBar();
        // Ends path drawing and resets the CD bars, because no planning happens while turns are
        // being played back.
        drawLineCom.OverDraw();
        cam45Ctr.layDown(true);
        currentShipController.setMaterial("selfcircle_mine_mat1");
        Game.getGame().playSound(this.audio, enumSound.animateTime);
    }

    /// <summary>
    /// Enters the operate phase for the given ring. The phase length is time/1000-2 seconds: 30000
    /// ms gives 28 s for both the countdown slider and the automatic submit, so planning always
    /// closes 2 s before the server's deadline.
    /// </summary>
    void StartOperate(int ring, long time)
    {
        Game.getGame().gameState = GameStateType.GAME_STATE_TYPE_OPERATE;//5531中此阶段发起结算时间要减1秒
        aniMove.AniBegin(ring, (int)time / 1000 - 2);
        aniMove.EnabledSlider(false, 0);
        // Order matters: leftovers are cleared and playback is ended before doFinish gives control
        // back to the player and UpdatePopUp rebuilds the menu.
        cleanUp();
        shipMgr.endAni();
        // Asks for 5408 each operate phase; showWarInfor refuses to open until info5408 holds
        // data.
        send5408();
        doFinish();
        currentShipController.setMaterial("selfcircle_mine_mat2");
        Game.getGame().playSound(this.audio, enumSound.operateTime);
        // In the editor the socket is closed here instead of scheduling AutoSubmit.
        if (Game.ISEDITOR)
        {
            Game.getGame().getRequest().SocketClose();
        }
        else
        {
            StartCoroutine(AutoSubmit(time / 1000 - 2));
        }

        // A dead ship keeps the operate phase running but cannot draw a path; doFinish has already
        // returned early for it, so isControlling stays false.
        if (currentShipController.isDie())
        {
            drawLineCom.setCanMove(false);
        }
        else
        {
            drawLineCom.setCanMove(true);
        }
    }

    /// <summary>
    /// Submits once the countdown runs out, whatever the player has planned; Submit itself returns
    /// if planning has already ended.
    /// </summary>
    IEnumerator AutoSubmit(float time)
    {
        yield return new WaitForSeconds(time);
        Submit();
    }

    /// <summary>
    /// play 5118 9500-9508 提示
    /// </summary>
    public void PlayEnd()
    {
        // A winner value of -1 means no result yet, and nothing happens. Otherwise the winner
        // value and the local ship type choose the end animation and music: 0 with a warship plays
        // the warship victory, 0 with a submarine plays the submarine defeat, and 1 inverts both.
        // PhaseAniCallBack opens the settlement window when the animation ends.
        Debug.Log("***********************PlayEnd**********************");
        //-1 点击过快 0自己赢 1自己输
        if (Game.getGame().info5106._gamewinner != -1)
        {
            aniMove.stop();
            _isStopPlayBackgroundMusic = true;
            if (Game.getGame().info5106._gamewinner == 0)
            {
                if (Game.getGame().shipType == 0)
                {//战舰是胜利
                    phaseAniController.Begin(this, PhaseAniController.PhaseAni.WARSUCCESS, PhaseAniController.AniType.ANITYPE_SCALE);
                    Game.getGame().playMusic(enumMusic.win,false);
                }
                else
                {//潜艇是失败
                    phaseAniController.Begin(this, PhaseAniController.PhaseAni.SUBMARINEFAIL, PhaseAniController.AniType.ANITYPE_SCALE);
                    Game.getGame().playMusic(enumMusic.lose,false);
                }
            }
            else if (Game.getGame().info5106._gamewinner == 1)
            {
                if (Game.getGame().shipType == 0)
                {//战舰是失败
                    phaseAniController.Begin(this, PhaseAniController.PhaseAni.WARFAIL, PhaseAniController.AniType.ANITYPE_SCALE);
                    Game.getGame().playMusic(enumMusic.lose,false);
                }
                else
                {//潜艇是胜利
                    phaseAniController.Begin(this, PhaseAniController.PhaseAni.SUBMARINESUCCESS, PhaseAniController.AniType.ANITYPE_SCALE);
                    Game.getGame().playMusic(enumMusic.win,false);
                }
            }
        }
    }

    #region 重连

    /// <summary>
    /// Polls once per frame until both the 5106 and the 5531 replies have arrived, then clears both
    /// flags so a later reconnect waits again, and restores the battle.
    /// </summary>
    IEnumerator DelayReconnectionInit()
    {
        while (true)
        {
            if (isCB5106 && isCB5531)
            {
                break;
            }
            yield return null;
        }
        isCB5106 = false;
        isCB5531 = false;
        ReconnectionInit();
    }

    /// <summary>
    /// Rebuilds the battle from the 5531 snapshot after a rejoin. Elapsed time since the reply is
    /// converted to ms and taken off the phase time: 0.4 s elapsed with 20000 ms left resumes the
    /// phase with 19600 ms.
    /// </summary>
    void ReconnectionInit()
    {
        float deltaTime = ((CTimer.getDeltaTime() - reConnectingYeltTime) * 1000);
        Debug.Log("GameGUI reconnectionInt deltaTime ==" + deltaTime);
        // The server's battle state is cast straight to GameStateType, so the two numberings must
        // stay aligned.
        Game.getGame().gameState = (GameStateType)Game.getGame().info5531._battleState;
        if (shipMgr != null)
        {
            shipMgr.ReconnectionInit();
        }

        sProt5531 s5531 = Game.getGame().info5531;
        // State 1 resumes planning. info5107 is filled as if a normal 5107 had arrived, so code
        // that later reads its ring, such as Cancel's delete logging, has a value.
        if (s5531._battleState == 1)
        {
            StartOperate(s5531._curBout, (s5531._boutTime - (int)deltaTime));
            if (Game.getGame().info5107 == null)
            {
                Game.getGame().info5107 = new sProt5107();
            }
            Game.getGame().info5107._ring = s5531._curBout;
            Game.getGame().info5107._state = 1;
            Game.getGame().info5107._time = s5531._boutTime;
        }
        else if (s5531._battleState == 2)
        {
            // State 2 resumes playback; reConnecting is still true here, so StartAni skips
            // initAni.
            StartAni(s5531._boutTime - (int)deltaTime);
        }
        focus(currentShipController.transform);

        // Only flags marked effective are restored; the rest of the snapshot list is dropped.
        foreach (sProt5401 flag in s5531._flagList)
        {
            if (flag._effective == 1)
            {
                flagCom.AddFlagItem(flag);
            }
        }

        // CD progress and paid-skill use counts are forced from the snapshot before UpdatePopUp,
        // so the rebuilt menu shows the correct availability.
        foreach (sProt5531CdSkillItem csi in s5531._cdSkilllist)
        {
            Game.getGame().ForceSetSkillCDkeyNum( csi._skillId,csi._cdSurplusKey);
        }
        foreach (sProt5531PaySkillItem psi in s5531._paySkillList)
        {
            Game.getGame().ForceSetLimitSkillUseNum(psi._skillId, psi._userNum);
        }
        UpdatePopUp();
        // A ship already dead on rejoin cannot act, so the player is offered only a modal exit,
        // handled by WSMessageBoxCallback.
        if (currentShipController != null && currentShipController.isDie())
        {
            exitBtn.SetActiveRecursively(true);

            WSMessageBox.DoModal(WSMessageBoxCallback, (int)WSMessageBoxTag.WSMessageBox_Tag_GameGUI_ExitBattle, Localization.instance.Get("Public_Tip"), Localization.instance.Get("InGame_ReconnectionQuitBattle"), Localization.instance.Get("Public_Exit"), null, false);
        }
        reConnecting = false;
    }
    #endregion
    
    /// <summary>
    /// Handles a pie-menu message, one frame later. "sure" and "cancel" confirm or drop the pending
    /// step. Any other command that names a usable skill disables the menu and starts that skill's
    /// aiming component with the current path end as its origin.
    /// </summary>
    IEnumerator OnSelect(string command)
    {
        yield return null;

        if (command == "sure")
        {
            Ok();
        }
        else if (command == "cancel")
        {
            Cancel();
        }
        // Runs for every command, so any move drawn before this press is recorded as a keyframe
        // before the skill's own frame.
        drawLineCom.AddSurplusMoveKey();
        // Guards in order: the keyframe budget is full, planning is over, a skill is already
        // pending, or the name is not a skill of this ship.
        if (frameMgr.keyFrameCount() >= FrameManager.MAX_KEYFRAMES)
        {
            yield break;
        }
        if (!isControlling)
        {
            yield break;
        }
        if (currentOpCom != null)
        {
            yield break;
        }
        if (!currentShipController.skillList.ContainsKey(command))
        {
            yield break;
        }
        if (command == "sure")
        {
            yield break;
        }
        if (command == "cancel")
        {
            yield break;
        }
        int skillId = currentShipController.skillList[command];
        sProt5110SkillItem info = Game.getGame().getSkillInfo(skillId);
        if (info == null)
        {
            yield break;
        }
        // The chosen button shows its _2 image and is rewired to send Cancel, so pressing it again
        // drops the pending skill while the other buttons stay disabled.
        disableAllSkills();
        int index = Game.getGame().getSkillOrder(skillId);
        string name = "PieMenu_" + info._skillImageId + "_2";
        _skillBtns[index]._button.setImageName(name, name);
        UIButtonMessage er = _skillBtns[index]._button.GetComponent<UIButtonMessage>();
        if (er != null)
        {
            er.enabled = true;
            er.target = base.gameObject;
            er.functionName = "Cancel";
        }
        // The skill's way value is cast to a key type; each case sets currentOpCom, passes a
        // dictionary of shared state to one component and starts it.
        enumKeyType t = (enumKeyType)info._skillWay;
        skillDetailLabel.text = info._skillDes;
        switch (t)
        {
            // Torpedo aiming starts from the end of the drawn path and stays pending; signAFrame
            // tags the frame with the skill's image id until Ok or Cancel resolves it.
            case enumKeyType.KeyType_Torpedo:
                if (currentOpCom == null)
                {
                    currentOpCom = fireCom;
                    Dictionary<string, object> datas = new Dictionary<string, object>();
                    datas["frameMgr"] = frameMgr;
                    datas["curShipController"] = currentShipController;
                    datas["skillID"] = skillId;
                    datas["startPos"] = drawLineCom.controlPoint.transform.position;
                    fireCom.setUpValues(datas);
                    fireCom.startFire();
                    //save frame info
                    sProt5110SkillItem skillItem = Game.getGame().getSkillInfo(skillId);
                    if (skillItem != null)
                    {
                        frameMgr.signAFrame(skillItem._skillImageId);
                    }
                }
                break;
            case enumKeyType.KeyType_WGun:
            case enumKeyType.KeyType_Mine:
            case enumKeyType.KeyType_DeepBomb100:
            case enumKeyType.KeyType_DeepBomb50:
            case enumKeyType.KeyType_SGun:
            case enumKeyType.KeyType_Repair:
            case enumKeyType.KeyType_Disturb:
                if (currentOpCom == null)
                {
                    currentOpCom = torpedoCom;
                    Dictionary<string, object> datas = new Dictionary<string, object>();
                    datas["frameMgr"] = frameMgr;
                    datas["curShipController"] = currentShipController;
                    datas["skillID"] = skillId;
                    datas["centerPos"] = drawLineCom.controlPoint.transform.position;

                    // These targeted skills share torpedoCom and differ only in the aim marker
                    // prefab; a key type without a branch here gets no aimPath entry.
                    if (t == enumKeyType.KeyType_WGun || t == enumKeyType.KeyType_SGun)
                    {
                        datas["aimPath"] = "Skills/Aim/prefab/aim_bomb";
                    }
                    else if (t == enumKeyType.KeyType_DeepBomb50)
                    {
                        datas["aimPath"] = "Skills/Aim/prefab/aim_deepbomb_75";
                    }
                    else if (t == enumKeyType.KeyType_DeepBomb100)
                    {
                        datas["aimPath"] = "Skills/Aim/prefab/aim_deepbomb_150";
                    }
                    else if (t == enumKeyType.KeyType_Mine)
                    {
                        datas["aimPath"] = "Skills/Aim/prefab/aim_mine";
                    }
                    else if (t == enumKeyType.KeyType_Repair)
                    {
                        datas["aimPath"] = "Skills/Aim/prefab/aim_repair";
                    }
                    else if (t == enumKeyType.KeyType_Disturb)
                    {
                        datas["aimPath"] = "Skills/Aim/prefab/aim_disturb";
                    }
                    torpedoCom.setUpValues(datas);
                    torpedoCom.startSetting();
                    sProt5110SkillItem skillItem = Game.getGame().getSkillInfo(skillId);
                    if (skillItem != null)
                    {
                        frameMgr.signAFrame(skillItem._skillImageId);
                    }
                }

                break;
            case enumKeyType.KeyType_Sonar:
            case enumKeyType.KeyType_Cover:
                if (currentOpCom == null)
                {
                    currentOpCom = sonarCom;
                    Dictionary<string, object> datas = new Dictionary<string, object>();
                    datas["frameMgr"] = frameMgr;
                    datas["curShipController"] = currentShipController;
                    datas["skillID"] = skillId;
                    datas["centerPos"] = drawLineCom.controlPoint.transform.position;

                    if (t == enumKeyType.KeyType_Sonar)
                    {
                        datas["aimPath"] = "Skills/Aim/prefab/aim_sonar";
                    }
                    else if (t == enumKeyType.KeyType_Cover)
                    {
                        datas["aimPath"] = "Skills/Aim/prefab/aim_cover";
                    }

                    sonarCom.setUpValues(datas);
                    sonarCom.startSetting();
                    // Sonar and cover take effect at once: currentOpCom is cleared and the menu
                    // refreshed, so no Ok or Cancel is expected. Dive, float and add-O2 below do
                    // the same.
                    currentOpCom = null;
                    UpdatePopUp();
                }
                break;
            case enumKeyType.KeyType_Buoy:
                if (currentOpCom == null)
                {
                    // The buoy stays pending like the torpedo and is resolved by Ok or Cancel.
                    currentOpCom = sonarBuoyCom;
                    Dictionary<string, object> datas = new Dictionary<string, object>();
                    datas["frameMgr"] = frameMgr;
                    datas["curShipController"] = currentShipController;
                    datas["skillID"] = skillId;
                    datas["centerPos"] = drawLineCom.controlPoint.transform.position;

                    datas["aimPath"] = "Skills/Aim/prefab/aim_sonarfloat";

                    sonarBuoyCom.setUpValues(datas);
                    sonarBuoyCom.startSetting();

                    sProt5110SkillItem skillItem = Game.getGame().getSkillInfo(skillId);
                    if (skillItem != null)
                    {
                        frameMgr.signAFrame(skillItem._skillImageId);
                    }
                }
                break;
            case enumKeyType.KeyType_Dive:
                if (currentOpCom == null)
                {
                    currentOpCom = divingCom;
                    Dictionary<string, object> datas = new Dictionary<string, object>();
                    datas["frameMgr"] = frameMgr;
                    datas["curShipController"] = currentShipController;
                    datas["skillID"] = skillId;
                    datas["centerPos"] = drawLineCom.controlPoint.transform.position;

                    datas["aimPath"] = "Skills/Aim/prefab/aim_down";
                    divingCom.setUpValues(datas);
                    divingCom.startDiving();
                    currentOpCom = null;
                    UpdatePopUp();
                }
                break;
            case enumKeyType.KeyType_Float:
                if (currentOpCom == null)
                {
                    currentOpCom = floatingCom;
                    Dictionary<string, object> datas = new Dictionary<string, object>();
                    datas["frameMgr"] = frameMgr;
                    datas["curShipController"] = currentShipController;
                    datas["skillID"] = skillId;
                    datas["centerPos"] = drawLineCom.controlPoint.transform.position;

                    datas["aimPath"] = "Skills/Aim/prefab/aim_up";
                    floatingCom.setUpValues(datas);
                    floatingCom.startFloating();
                    currentOpCom = null;
                    UpdatePopUp();
                }
                break;
            case enumKeyType.KeyType_AddO2:
                if (currentOpCom == null)
                {
                    currentOpCom = addO2Com;
                    Dictionary<string, object> datas = new Dictionary<string, object>();
                    datas["frameMgr"] = frameMgr;
                    datas["curShipController"] = currentShipController;
                    datas["skillID"] = skillId;
                    datas["centerPos"] = drawLineCom.controlPoint.transform.position;

                    datas["aimPath"] = "Skills/Aim/prefab/aim_o2";
                    addO2Com.setUpValues(datas);
                    addO2Com.startSetting();
                    currentOpCom = null;
                    UpdatePopUp();
                }
                break;
            case enumKeyType.KeyType_Stop:
                // Stop needs no aiming: a frame is inserted directly at the path end, with the
                // ship's current state stored so Submit can send it as curshipState.
                FrameInf fri = new FrameInf(true, enumKeyType.KeyType_Stop, drawLineCom.controlPoint.transform.position);
                fri.skillID = skillId;
                fri.keyType = t;
                fri.addition["shipState"] = currentShipController.getState();
                frameMgr.insertAFrame(fri);
                break;
        }
        // The description panel stays open only for skills still waiting for confirmation.
        if (currentOpCom != null)
        {
            skillDetail.SetActiveRecursively(true);
        }
    }

    //提交按钮的警告
    public void warnSubmit()
    {
        if (!isControlling)
        {
            return;
        }
        int num = FrameManager.MAX_KEYFRAMES - frameMgr.keyFrameCount();
        if (drawLineCom.IsSurplusMoveKey())
        {
            num--;
        }
        string str = string.Empty;
        if (num > 0)
        {
            str = string.Format(Localization.instance.Get("InGame_YouHave"), num);
        }
        else
        {
            str = Localization.instance.Get("InGame_SureSubmit");
        }
        submitTipView = NGUITools.AddChild(motherAnchor.gameObject, tipViewPrefab).GetComponent<TipView>();
        submitTipView.initTipView(TipType.MessageWith2Button, Localization.instance.Get("Public_Tip"), str, Localization.instance.Get("Public_Yes"), Localization.instance.Get("Public_No"));
        // Confirming runs Submit; choosing no leaves planning open until the timer's AutoSubmit.
        submitTipView.sureEvent += Submit;
    }
	
    //打开关闭战局分析
    public void showWarInfor()
    {
        if (Game.getGame().info5408 == null)
        {
            return;
        }
        Game.getGame().playSound(this.audio, enumSound.pannelOut);
        showWarInforBtn.setImageName("OW_InformationBtnR", "OW_InformationBtnR2");
        WarInforView wsv = NGUITools.AddChild(motherAnchor.gameObject, warInforViewPrefab).GetComponent<WarInforView>();	
		wsv.initWarInforView();
        wsv.closeEvent += hideWarInfor;
    }

    public void hideWarInfor()
    {
        Game.getGame().playSound(this.audio, enumSound.pannelBack);
        showWarInforBtn.setImageName("OW_InformationBtn", "OW_InformationBtn2");
			
    }

    //发5407协议，回到主界面
    public void toMainMenu()
    {
        send5407();
    }

    #region 相机
    /// <summary>
    /// Update calls this with true every frame, so a false value lasts only until the next frame
    /// unless a UI event is in progress.
    /// </summary>
    public void setAllCameraEnable(bool en)
    {
        cameraCtr.controlling = en;
        cam45Ctr.controlling = en;
    }

    /// <summary>
    /// Reports true only when both camera controllers are accepting input.
    /// </summary>
    public bool getCamEnable()
    {
        if (!cameraCtr.controlling)
        {
            return false;
        }
        if (!cam45Ctr.controlling)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The same camera is handed to every input component and to Game, so screen-to-world picks all
    /// use one view.
    /// </summary>
    public void setOpCam(Camera cam)
    {
        drawLineCom.opCam = cam;
        fireCom.opCam = cam;
        torpedoCom.opCam = cam;
        sonarBuoyCom.opCam = cam;
        flagCom.opCam = cam;
        Game.getGame().setOpCamT(cam.transform);
    }
    #endregion

    /// <summary>
    /// Receives the skill id as text because UIButtonMessage passes a string; UpdatePopUp sets it
    /// to the number itself, so int.Parse gets a valid integer. It stores the skill's tool id and
    /// opens either an error box or a purchase confirmation.
    /// </summary>
    void buyTool(string skillIdStr)
    {
        int skillId = int.Parse(skillIdStr);
        sProt5110SkillItem sk = Game.getGame().getSkillInfo(skillId);
        if (sk == null)
        {
            return;
        }
        toolIdToBuy = sk._toolId;
        sProt6001Item item = Game.getGame().GetItemStoreItemInfo(toolIdToBuy, true);
        if (item == null)
        {
            // No store entry for the tool: the message box shows the text from the last 6002
            // reply.
            WSMessageBox.DoModal(null, -1, "store not item", Game.getGame().info6002._message, Localization.instance.Get("Sure"), null, false);
        }
        else
        {
            TipView tView = NGUITools.AddChild(motherAnchor.gameObject, tipViewPrefab).GetComponent<TipView>();
            tView.initTipView(TipType.MessageWith2Button, Localization.instance.Get("InGame_BuyTool"), string.Format(Localization.instance.Get("InGame_NotEnough"), Game.getGame().getToolInfo(toolIdToBuy)._toolName, item._toolCount), Localization.instance.Get("Public_Sure"), Localization.instance.Get("Public_Cancel"));

            // Purchase chain: sureBuyTool sends 6002; on success callBack6002 sets isAfterBuying
            // and refreshes the depot, and the next 5201 reply rebuilds the menu.
            tView.sureEvent += sureBuyTool;
        }
    }

    void sureBuyTool()
    {
        send6002(toolIdToBuy);
    }

    /// <summary>
    /// Rebuilds the pie menu from the server's arm list. It hides all 20 buttons and refills
    /// skillList by skill name. It works out which skills are usable now and shows those normally,
    /// shows the rest greyed out, and pulses the submit button when the keyframe budget is spent.
    /// </summary>
    public void UpdatePopUp()
    {
        //hide all buttons
        for (int i = 0; i < _skillBtns.Length; i++)
        {
            _skillBtns[i]._button.gameObject.SetActiveRecursively(false);
        }

        sProt5104List info = Game.getGame().getPlayInfo(Game.getGame().playid);
       
        ArrayList cList = info._armList;
        // skillList is rebuilt from scratch each time; two arms with the same skill name leave
        // only the later id.
        currentShipController.skillList.Clear();
        for (int i = 0; i < cList.Count; i++)
        {
            sProt5104ArmList onearm = (sProt5104ArmList)cList[i];
            int skillId = onearm._armId;
            sProt5110SkillItem sk = Game.getGame().getSkillInfo(skillId);
            if (sk == null)
            {
                continue;
            }
            switch (sk._skillWay)
            {
                case 0://fire
                case 12://tun
                    currentShipController.skillList[sk._skillName] = skillId;
                    // Way 0 is the path-drawing fire skill; its id goes to drawLineCom and it
                    // never gets a menu button.
                    if (sk._skillWay == 0)
                    {
                        drawLineCom.setSkillID(skillId);
                    }
                    break;
                default:
                    currentShipController.skillList[sk._skillName] = skillId;
                    break;
            }
        }

        // Ship type from getShipType: 0 is a warship, 1 a submarine; any other value leaves
        // usefulSkills empty.
        int shipType = Game.getGame().getShipType(info._shipId);//0 is a ship 1 is submarine

        List<string> usefulSkills = new List<string>(cList.Count);
        usefulSkills.Clear();
        // Outside planning nothing counts as usable, so every button is drawn greyed out.
        if (Game.getGame().gameState == GameStateType.GAME_STATE_TYPE_OPERATE || isControlling)
        {
            if (shipType == 0)//ship
            {
                //update rest skill
                for (int i = 0; i < cList.Count; i++)
                {
                    sProt5104ArmList onearm = (sProt5104ArmList)cList[i];
                    int skillId = onearm._armId;
                    sProt5110SkillItem sk = Game.getGame().getSkillInfo(skillId);
                    if (sk == null)
                    {
                        continue;
                    }
                    sProt5110SkillCDkey _tempSkillKey = Game.getGame().getTempSkillCDkey(skillId);
                    // A skill is ready when its current CD key count has reached its required
                    // count: 3 of 3 is ready, 2 of 3 is not. Pay skills are also dropped once
                    // their use count reaches the limit.
                    if (sk._skillWay != 0 && (_tempSkillKey._skillCurCDkeyNum >= _tempSkillKey._skillCDkeyNum))
                    {//fire主动技能不会进入这个if
                        if (sk._specialType == 1)//pay skill
                        {
                            LimitSkillUse _tempSkillUse = Game.getGame().getTempLimitSkillUse(skillId);
                            if (_tempSkillUse._curUseCount >= _tempSkillUse._limitCount)
                            {
                                continue;
                            }
                        }
                        usefulSkills.Add(sk._skillName);
                    }
                }
            }
            else if (shipType == 1)//submarine
            {
                //update rest skill
                for (int i = 0; i < cList.Count; i++)
                {
                    sProt5104ArmList onearm = (sProt5104ArmList)cList[i];
                    int skillId = onearm._armId;
                    sProt5110SkillItem sk = Game.getGame().getSkillInfo(skillId);
                    if (sk == null)
                    {
                        continue;
                    }
                    sProt5110SkillCDkey _tempSkillKey = Game.getGame().getTempSkillCDkey(skillId);
                    if (sk._skillWay != 0 && (_tempSkillKey._skillCurCDkeyNum >= _tempSkillKey._skillCDkeyNum))
                    {//fire主动技能不会进入这个if
                        // On a submarine, add-O2 is hidden while oxygen is already at its maximum,
                        // and a skill counts only if the submarine's current state is in the
                        // skill's state list.
                        if (sk._skillWay == (int)enumKeyType.KeyType_AddO2
                            && currentShipController.getCurOp() >= currentShipController.getMaxOp())
                        {
                            continue;
                        }
                        if (sk._specialType == 1)//pay skill
                        {
                            LimitSkillUse _tempSkillUse = Game.getGame().getTempLimitSkillUse(skillId);
                            if (_tempSkillUse._curUseCount >= _tempSkillUse._limitCount)
                            {
                                continue;
                            }
                        }

                        foreach (int st in sk._skillStateList)
                        {
                            if (st == (int)currentShipController.shipState)
                            {
                                usefulSkills.Add(sk._skillName);
                            }
                        }
                    }
                }
            }
        }

        // Usable skills get the normal image pair, a message back to OnSelect with the skill name,
        // and their CD bar.
        for (int i = 0; i < usefulSkills.Count; i++)
        {
            int skillId = currentShipController.skillList[usefulSkills[i]];
            sProt5110SkillItem skillInfo = Game.getGame().getSkillInfo(skillId);
            if (skillInfo == null)
            {
                continue;
            }
            int imageId = skillInfo._skillImageId;
            if (skillInfo._skillWay == 12 || skillInfo._skillWay == 0)
            {
                continue;
            }
            int index = Game.getGame().getSkillOrder(skillId);
            _skillBtns[index]._button.gameObject.SetActiveRecursively(true);
            _skillBtns[index]._depotCount.text = string.Empty;
            _skillBtns[index]._price.text = string.Empty;
            _skillBtns[index]._diamond.alpha = 0;
            string name = "PieMenu_" + imageId;
            _skillBtns[index]._button.setImageName(name, name + "_2");
            _skillBtns[index]._name.text = skillInfo._skillName;
            UIButtonMessage er = _skillBtns[index]._button.GetComponent<UIButtonMessage>();
            if (er != null)
            {
                er.enabled = true;
                er.target = base.gameObject;
                er.functionName = "OnSelect";
                er.message = usefulSkills[i];
            }
            // Pay skills show the depot count; at zero they show the diamond and store price
            // instead, and the click is redirected to buyTool with the skill id.
            foreach (sProt5104ArmList armLi in info._armList)
            {
                if (armLi._armId == skillId && skillInfo._specialType == 1)
                {
                    LimitSkillUse _tLimitUse = Game.getGame().getTempLimitSkillUse(skillId);
                    if (_tLimitUse == null)
                    {
                        continue;
                    }
                    _skillBtns[index]._depotCount.text = _tLimitUse._depotSkillCount.ToString();
                    if (_tLimitUse._depotSkillCount <= 0)
                    {
                        //显示钻石
                        _skillBtns[index]._depotCount.text = string.Empty;
                        _skillBtns[index]._diamond.alpha = 1;
                        sProt6001Item _item = Game.getGame().GetItemStoreItemInfo(skillInfo._toolId, true);
                        _skillBtns[index]._price.text = _item != null ? _item._price.ToString() : string.Empty;
                        //设置按钮点击事件
                        if (er != null)
                        {
                            er.enabled = true;
                            er.target = base.gameObject;
                            er.functionName = "buyTool";
                            er.message = skillId.ToString();
                        }
                    }
                    else
                    {
                        _skillBtns[index]._diamond.alpha = 0;
                        _skillBtns[index]._price.text = string.Empty;
                    }
                    break;
                }
            }
            SetCDProgressBar(_skillBtns[index]._button, skillId);

        }
        // Every skill not in usefulSkills is shown with its _3 image and its click message
        // disabled, while still showing its depot count and CD bar.
        foreach (string _sn in currentShipController.skillList.Keys)
        {
            if (!usefulSkills.Contains(_sn))
            {
                sProt5110SkillItem skillInfo = Game.getGame().getSkillInfo(currentShipController.skillList[_sn]);
                if (skillInfo == null)
                {
                    continue;
                }
                int skillID = skillInfo._skillId;
                if (skillInfo._skillWay == 12 || skillInfo._skillWay == 0)
                {
                    continue;
                }
                int index = Game.getGame().getSkillOrder(skillID);
                _skillBtns[index]._button.gameObject.SetActiveRecursively(true);
                _skillBtns[index]._depotCount.text = string.Empty;
                _skillBtns[index]._price.text = string.Empty;
                _skillBtns[index]._diamond.alpha = 0;
                string n = "PieMenu_" + skillInfo._skillImageId + "_3";
                _skillBtns[index]._button.setImageName(n, n);
                _skillBtns[index]._name.text = skillInfo._skillName;
                UIButtonMessage er = _skillBtns[index]._button.GetComponent<UIButtonMessage>();
                if (er != null)
                {
                    er.enabled = false;
                }

                foreach (sProt5104ArmList armLi in info._armList)
                {
                    if (armLi._armId == skillID && skillInfo._specialType == 1)
                    {
                        LimitSkillUse _tLimitUse = Game.getGame().getTempLimitSkillUse(skillID);
                        if (_tLimitUse == null)
                        {
                            continue;
                        }
                        _skillBtns[index]._depotCount.text = _tLimitUse._depotSkillCount.ToString();

                        break;
                    }
                }
                SetCDProgressBar(_skillBtns[index]._button, skillID);
            }
        }
        // With the frame budget used up, every button is greyed out and the submit button pulses
        // to prompt submission.
        if (frameMgr.keyFrameCount() >= FrameManager.MAX_KEYFRAMES)
        {
            disableAllSkills();
            SubmitButtonAni(true);
        }
        else
        {
            SubmitButtonAni(false);
        }
    }

    /// <summary>
    /// Greys out every menu skill and blocks its clicks without hiding it. Ways 0 and 12 are
    /// skipped because they have no button.
    /// </summary>
    public void disableAllSkills()
    {
        foreach (string _sn in currentShipController.skillList.Keys)
        {
            sProt5110SkillItem info = Game.getGame().getSkillInfo(currentShipController.skillList[_sn]);
            if (info == null)
            {
                continue;
            }
            int skillID = info._skillId;
            if (info._skillWay == 12 || info._skillWay == 0)
            {
                continue;
            }
            int index = Game.getGame().getSkillOrder(skillID);
            _skillBtns[index]._button.gameObject.SetActiveRecursively(true);
            string name = "PieMenu_" + info._skillImageId + "_3";
            _skillBtns[index]._button.setImageName(name, name);
            _skillBtns[index]._name.text = info._skillName;
            UIButtonMessage er = _skillBtns[index]._button.GetComponent<UIButtonMessage>();
            if (er != null)
            {
                er.enabled = false;
            }
        }
    }
    
    /// <summary>
    /// Undoes one planning step. With no skill pending it removes the last keyframe, first pointing
    /// frameMgr's listener at the component that produced it so that component can undo its own
    /// visuals; with a skill pending it drops only that skill's aiming.
    /// </summary>
    void Cancel()
    {
        if (!isControlling)
        {
            return;
        }
        // Logs the delete against the current ring from info5107, which must therefore already be
        // set, either by the server or by ReconnectionInit.
        DataCollection.Instance().setDeleteAction(Game.getGame().info5107._ring);
        if (currentOpCom == null)
        {
            if (frameMgr.keyFrameCount() > 0)
            {
                Game.getGame().playSound(this.audio, enumSound.cancelFrame);
            }
            FrameInf fi = frameMgr.getLastKeyFrame();
            if (fi != null)
            {
                if (fi.keyType == enumKeyType.KeyType_Move)
                {
                    frameMgr.frameListener = drawLineCom;
                }
                else if (fi.keyType == enumKeyType.KeyType_Torpedo)
                {
                    frameMgr.frameListener = fireCom;
                }
                else if (fi.keyType == enumKeyType.KeyType_Sonar || fi.keyType == enumKeyType.KeyType_Cover)
                {
                    frameMgr.frameListener = sonarCom;
                }
                else if (fi.keyType == enumKeyType.KeyType_WGun || fi.keyType == enumKeyType.KeyType_SGun || fi.keyType == enumKeyType.KeyType_DeepBomb50 || fi.keyType == enumKeyType.KeyType_DeepBomb100 || fi.keyType == enumKeyType.KeyType_Mine || fi.keyType == enumKeyType.KeyType_Repair || fi.keyType == enumKeyType.KeyType_Disturb)
                {
                    frameMgr.frameListener = torpedoCom;
                }
                else if (fi.keyType == enumKeyType.KeyType_Buoy)
                {
                    frameMgr.frameListener = sonarBuoyCom;
                }
                else if (fi.keyType == enumKeyType.KeyType_Dive)
                {
                    frameMgr.frameListener = divingCom;
                }
                else if (fi.keyType == enumKeyType.KeyType_Float)
                {
                    frameMgr.frameListener = floatingCom;
                }
                else if (fi.keyType == enumKeyType.KeyType_AddO2)
                {
                    frameMgr.frameListener = addO2Com;
                }
				frameMgr.cancelAKeyFrame();
            }
            else
            {
                frameMgr.frameListener = drawLineCom;
				frameMgr.cancelAKeyFrame();
            }
        }
        else
        {
            Game.getGame().playSound(this.audio, enumSound.cancelFrame);
            skillDetail.SetActiveRecursively(false);
            frameMgr.cancelAFrameSign();
            currentOpCom.noIDont();
            currentOpCom = null;
        }
        UpdatePopUp();
    }
	
    /// <summary>
    /// Ends planning and sends the plan. It confirms any pending skill and records an unsaved move
    /// if the budget allows. It then serialises every keyframe into a 5105 request, restores the
    /// ship's original state and locks the controls until the next operate phase.
    /// </summary>
    void Submit()
	{
        if (!isControlling)
        {
            return;
        }

        if (currentShipController.isDie())
        {
            return;
        }

        if (submitTipView != null)
        {
            submitTipView.autoCancel();
        }
        if (currentOpCom != null)
        {
            Ok();
        }
        // Like OnSelect, the trailing drawn move becomes a keyframe only while the budget has
        // room.
        if (frameMgr.keyFrameCount() < FrameManager.MAX_KEYFRAMES)
        {
            drawLineCom.AddSurplusMoveKey();
        }
       
        drawLineCom.isON = false;
        frameMgr.submit();

        if (currentOpCom != null)
        {
            currentOpCom.noIDont();
            currentOpCom = null;
        }
        // Temporary CD counts are updated before UpdatePopUp and then disableAllSkills, so the
        // menu ends greyed out.
        frameMgr.updataTempCDSkill();
        UpdatePopUp();
        disableAllSkills();
        JSONObject submitRequest = new JSONObject(JSONObject.Type.OBJECT);
        submitRequest.AddField("cmd", 5105);
        submitRequest.AddField("counterpartId", Game.getGame().roomId);

        JSONObject frame = new JSONObject(JSONObject.Type.ARRAY);
        submitRequest.AddField("keyFrameArr", frame);
        // With no keyframes an empty object is added, so keyFrameArr is never sent as an empty
        // array.
        if (frameMgr.keyFrameCount() <= 0)
        {
            frame.Add(new JSONObject(JSONObject.Type.OBJECT));
        }
		
		// Frames are copied into an array so they can be read by index, including the previous
		// frame.
		FrameInf[] array = new FrameInf[frameMgr.keyFrameCount()];
		frameMgr.getKeyframes().CopyTo(array);
 
        for (int i = 0; i < frameMgr.keyFrameCount(); i++)
        {
			FrameInf oneframe = array[i];
            JSONObject singleKey = new JSONObject(JSONObject.Type.OBJECT);
            // The skill id is sent in the keyType field. Positions use the world x and z axes as
            // the server's x and y.
            singleKey.AddField("keyType", oneframe.skillID);
            singleKey.AddField("pointX", Game.FloatToInt(oneframe.framePos.x));//server
            singleKey.AddField("pointY", Game.FloatToInt(oneframe.framePos.z));
            // From the second frame on, the heading is the vector from the third-to-last to the
            // last point of the previous frame's path; paths of 2 points or fewer keep the earlier
            // heading.
            if (i > 0)
            {
			    FrameInf lastOne = array[i - 1];
                if (lastOne.frames.Count > 2)
                {
                    Vector3 end = (Vector3)lastOne.frames[lastOne.frames.Count - 1];
                    Vector3 sec = (Vector3)lastOne.frames[lastOne.frames.Count - 3];
                    lastDirection = end - sec;
                }
            }

            singleKey.AddField("directionX", Game.FloatToInt(lastDirection.x));
            singleKey.AddField("directionY", Game.FloatToInt(lastDirection.z));

            // After the last frame, the heading is taken from that frame's own path tail and kept
            // in lastDirection for the first frame of the next submit.
            if (i == (frameMgr.keyFrameCount() - 1))
            {
                if (oneframe.frames.Count > 2)
                {
                    Vector3 end = (Vector3)oneframe.frames[oneframe.frames.Count - 1];
                    Vector3 sec = (Vector3)oneframe.frames[oneframe.frames.Count - 3];
                    lastDirection = end - sec;
                }
            }
            if (oneframe.addition.ContainsKey("shipState"))
            {
                singleKey.AddField("curshipState", (int)oneframe.addition["shipState"]);
            }
            else
            {
                // Frames recorded without a ship state send -1.
                singleKey.AddField("curshipState", -1);
            }
            // Targeted skills send state 1 and their target point, or 0,0 when the frame has none.
            if ((oneframe.keyType != enumKeyType.KeyType_Move && oneframe.keyType != enumKeyType.KeyType_Stop))
            {
                //目标类技能: 带上目标点
                singleKey.AddField("state", 1);
                if (oneframe.addition.ContainsKey("targetPos"))
                {
                    Vector3 _posT = (Vector3)oneframe.addition["targetPos"];
                    singleKey.AddField("x", Game.FloatToInt(_posT.x));
                    singleKey.AddField("y", Game.FloatToInt(_posT.z));
                }
                else
                {
                    singleKey.AddField("x", 0);
                    singleKey.AddField("y", 0);
                }
            }
            else
            {
                // Move and stop frames send a fixed speed value and their path points; an empty
                // path is sent as one empty object, as with the frame array.
                singleKey.AddField("moveV", 20);
                JSONObject points = new JSONObject(JSONObject.Type.ARRAY);
                singleKey.AddField("pointArray", points);


                ArrayList lines = oneframe.frames;
                if (lines.Count <= 0)
                {
                    points.Add(new JSONObject(JSONObject.Type.OBJECT));
                }
                for (int j = 0; j < lines.Count; j++)
                {
                    Vector3 point = (Vector3)lines[j];
                    JSONObject pont = new JSONObject(JSONObject.Type.OBJECT);
                    pont.AddField("x", Game.FloatToInt100(point.x));//server
                    pont.AddField("y", Game.FloatToInt100(point.z));
                    points.Add(pont);
                }
            }
            frame.Add(singleKey);
        }
	
        Game.getGame().getRequest().SendGet(submitRequest);

        // Planning previews may have changed the ship's state, so it is put back to the state
        // captured in doFinish.
        currentShipController.setState(originalShipState, false);
        isControlling = false;
        drawLineCom.setCanMove(false);
        SubmitButtonEnabled(false);
        aniMove.SetlabelStr(Localization.instance.Get("InGame_WaitOtherPlayer"));
    }

    /// <summary>
    /// Confirms the pending skill through yesIDo and closes its description, then refreshes the
    /// menu; with nothing pending it only refreshes.
    /// </summary>
    public void Ok()
    {
        if (!isControlling)
        {
            return;
        }
        if (currentOpCom != null)
        {
            skillDetail.SetActiveRecursively(false);
            currentOpCom.yesIDo();
            currentOpCom = null;
            FrameInf fi = frameMgr.getLastKeyFrame();
        }
        UpdatePopUp();
    }

    /// <summary>
    /// Clears every component that holds planning marks. Start and StartOperate call it so each
    /// operate phase begins empty.
    /// </summary>
    void cleanUp()
    {
        frameMgr.cleanUp();
        drawLineCom.cleanUp();
        fireCom.cleanUp();
        sonarCom.cleanUp();
        torpedoCom.cleanUp();
        sonarBuoyCom.cleanUp();
        addO2Com.cleanUp();
        floatingCom.cleanUp();
        divingCom.cleanUp();
    }

    /// <summary>
    /// Passes a sign removal to the component that owns the given key type; move, stop and unlisted
    /// types are ignored.
    /// </summary>
    public void popASkillSign(enumKeyType t)
    {
        switch (t)
        {
            case enumKeyType.KeyType_Torpedo:
                fireCom.popASign();
                break;
            case enumKeyType.KeyType_Sonar:
            case enumKeyType.KeyType_Cover:
                sonarCom.popASign();
                break;
            case enumKeyType.KeyType_WGun:
            case enumKeyType.KeyType_Mine:
            case enumKeyType.KeyType_DeepBomb100:
            case enumKeyType.KeyType_DeepBomb50:
            case enumKeyType.KeyType_SGun:
            case enumKeyType.KeyType_Repair:
            case enumKeyType.KeyType_Disturb:
                torpedoCom.popASign();
                break;
            case enumKeyType.KeyType_Buoy:
                sonarBuoyCom.popASign();
                break;
            case enumKeyType.KeyType_AddO2:
                addO2Com.popASign();
                break;
            case enumKeyType.KeyType_Dive:
                divingCom.popASign();
                break;
            case enumKeyType.KeyType_Float:
                floatingCom.popASign();
                break;
        }
    }

    /// <summary>
    /// 结算阶段的提示
    /// </summary>
    public void doFinish()
    {
        if (currentShipController.isDie())
        {
            return;
        }
        isControlling = true;
        focus(currentShip.transform);
        originalShipState = currentShipController.getState();
        Dictionary<string, object> datas = new Dictionary<string, object>();
        datas["frameMgr"] = frameMgr;
        datas["curShipController"] = currentShipController;
        datas["originalDir"] = currentShip.transform.forward;
        datas["originalPos"] = currentShip.transform.position;
        datas["moveSpeed"] = currentShipController.moveSpeed();
        datas["rotateSpeed"] = currentShipController.rotateSpeed();
        drawLineCom.setUpValues(datas);

        UpdatePopUp();
        string sn;
        if (Game.getGame().currentDevice == DeviceType.phone)
        {
            sn = "Phone_OW_Submit";
        }
        else
        {
            sn = "OW_Submit";
        }
        submitBtn.normalSprite = sn + "1";
        submitBtn.hoverSprite = sn + "2";
        submitBtn.pressedSprite = sn + "2";

        UISprite _btnSprite = submitBtn.GetComponentInChildren<UISprite>();
        if (_btnSprite != null)
        {
            _btnSprite.spriteName = sn + "1";
            _btnSprite.MakePixelPerfect();
        }

    }

    #region M5408
    /// <summary>
    /// Requests the battle information that showWarInfor needs; StartOperate sends it at each
    /// operate phase.
    /// </summary>
    public void send5408()
    {
        JSONObject submitRequest = new JSONObject(JSONObject.Type.OBJECT);
        submitRequest.AddField("cmd", 5408);
        submitRequest.AddField("battleId", Game.getGame().info5900._battleId);
        Game.getGame().getRequest().SendGet(submitRequest);
    }
    #endregion

    #region M6002
    /// <summary>
    /// Sends a purchase of one unit for the store entry of the tool; does nothing if the store has
    /// no entry for it.
    /// </summary>
    void send6002(int toolId)
    {
        sProt6001Item item = Game.getGame().GetItemStoreItemInfo(toolId,true);
        if (item == null)
        {
            return;
        }
        JSONObject submitRequest = new JSONObject(JSONObject.Type.OBJECT);
        submitRequest.AddField("cmd", 6002);
        submitRequest.AddField("goodsId", item._goodsId);
        submitRequest.AddField("battleId", Game.getGame().info5900._battleId);
        submitRequest.AddField("count", 1);
        Game.getGame().getRequest().SendGet(submitRequest);
    }
    #endregion

    #region M5531 重连协议

    /// <summary>
    /// Asks for the full battle snapshot; Callback5531 marks its arrival and ReconnectionInit reads
    /// it from info5531.
    /// </summary>
    public void send5531()
    {
        JSONObject submitRequest = new JSONObject(JSONObject.Type.OBJECT);
        submitRequest.AddField("cmd", 5531);
        Game.getGame().getRequest().SendGet(submitRequest);
    }

    #endregion

    void send5106()
    {
        JSONObject submitRequest = new JSONObject(JSONObject.Type.OBJECT);
        submitRequest.AddField("cmd", 5106);
        submitRequest.AddField("counterpartId", Game.getGame().roomId);
        Game.getGame().getRequest().SendGet(submitRequest);
    }


    /// <summary>
    /// 兼职 测试用
    /// </summary>
    void send5901()
    {
        JSONObject submitRequest = new JSONObject(JSONObject.Type.OBJECT);
        submitRequest.AddField("cmd", 5901);
        submitRequest.AddField("shipId", Game.getGame().shipId);
        submitRequest.AddField("battleId", Game.getGame().info5900._battleId);
        Game.getGame().getRequest().SendGet(submitRequest);
    }

    /// <summary>
    /// 5407 退出
    /// </summary>
    void send5407()
    {
        JSONObject submitRequest = new JSONObject(JSONObject.Type.OBJECT);
        submitRequest.AddField("cmd", 5407);
        submitRequest.AddField("battleId", Game.getGame().info5900._battleId);
        Game.getGame().getRequest().SendGet(submitRequest);
    }

    #region CallBack
    /// <summary>
    /// During a reconnect only the arrival is recorded, and ReconnectionInit decides the phase;
    /// otherwise the playback phase starts at once with the server's time.
    /// </summary>
    void Callback5106()
    {
        isCB5106 = true;
        if (!reConnecting)
        {
            StartAni(Game.getGame().info5106._time);
        }
    }

    /// <summary>
    /// Each 5107 reply starts a new operate phase with the ring and time from the server.
    /// </summary>
    void callBack5107()
    {
        StartOperate(Game.getGame().info5107._ring, Game.getGame().info5107._time);
    }

    void callBack5901()
    {
    }

    /// <summary>
    /// Sets how the user info scene should open before loading it.
    /// </summary>
    void callBack5407()
    {
        Game.getGame()._openScreenUserInfoType = OpenScreenUserInfoType.GAME_LOGIN_TYPE_LOGOUT_GAME_BACK;
        Application.LoadLevel("ScreenUserInfo");
    }

    void callBack5201()
    {
        // The depot counts are refreshed on every 5201, but the menu is rebuilt only when a
        // purchase has just succeeded.
        Game.getGame().updateLimitSkillDepotCount();
        if (isAfterBuying)
        {
            isAfterBuying = false;
            UpdatePopUp();
        }
    }

    void callBack6002()
    {
        // Result 0 is treated as success; any other value shows the server's message in a box.
        if (Game.getGame().info6002._result == 0)
        {
            isAfterBuying = true;

            Game.getGame().updateDepotInformation();
        }
        else
        {
            WSMessageBox.DoModal(null, -1, Localization.instance.Get("Login_1005"), Game.getGame().info6002._message, Localization.instance.Get("Sure"), null, false);
        }
    }

    public void callBack5510()
    {

    }

    public void callBack5118()
    {
    }
    #endregion

    /// <summary>
    /// 5105 返回 暂时不用
    /// </summary>
    void callback5105()
    {
    }

    void Callback5118()
    {
    }

    void callBack5408()
    {
    }

    /// <summary>
    /// The reply time is kept so ReconnectionInit can subtract the delay before both replies were
    /// in from the phase's remaining time.
    /// </summary>
    void Callback5531()
    {
        isCB5531 = true;
        reConnectingYeltTime = CTimer.getDeltaTime();
    }

    /// <summary>
    /// follow is called without the extra flag, unlike focus below, which passes true.
    /// </summary>
    public void Follow(Transform tt)
    {
        cameraCtr.follow(tt);
    }

    public void focus(Transform tt)
    {
        cameraCtr.follow(tt, true);
    }

    void chatback()
    {

    }

    /// <summary>
    /// Set by UI widgets to suspend world input in Update while the pointer is on them.
    /// </summary>
    public void EventHand(bool isHand)
    {
        bNGUIEvent = isHand;
    }

    public bool isNGUIEvent()
    {
        return bNGUIEvent;
    }

    #region 技能功能事件
    //技能起作用后消除红箭动作
    public void ShipMoveNode(long playId)
    {
        // Events for other players are ignored; only the local player's path marker is advanced.
        if (playId == Game.getGame().playid)
		{
            drawLineCom.ShipMoveNode();
		}
    }

    //有効的失去了技能道具之後該包括失去潛艇的技能
    public void ShipMoveKey(long playId)
    {
        // Only the local player's keyframe is dropped.
        if (playId == Game.getGame().playid)
        {
            frameMgr.PopLostkeyFrame();
        }
    }
    #endregion

    #region 动画效果

    /// <summary>
    /// Runs when a phase animation ends. It also sets the music stop flag; any of the four
    /// end-of-battle animations opens the settlement window with the 5118 data.
    /// </summary>
    public void PhaseAniCallBack(PhaseAniController.PhaseAni type)
    {
        _isStopPlayBackgroundMusic = true;
        switch (type)
        {
            case PhaseAniController.PhaseAni.ANIBEGIN:
                break;
            case PhaseAniController.PhaseAni.OPERATEBEGIN:
                break;
            case PhaseAniController.PhaseAni.SUBMARINEFAIL:
                warSettlement.OpenWindows(Game.getGame().info5118);
                break;
            case PhaseAniController.PhaseAni.SUBMARINESUCCESS:
                warSettlement.OpenWindows(Game.getGame().info5118);
                break;
            case PhaseAniController.PhaseAni.WARFAIL:
                warSettlement.OpenWindows(Game.getGame().info5118);
                break;
            case PhaseAniController.PhaseAni.WARSUCCESS:
                warSettlement.OpenWindows(Game.getGame().info5118);
                break;
        }
    }

    #endregion

    #region 船舶技能按钮
    /// <summary>
    /// Starts or stops the pulsing alpha tween on the submit button. The tween is added on first
    /// use, fading between full alpha and 0.3 over 1.5 s in a ping-pong. It cannot be started
    /// outside planning.
    /// </summary>
    public void SubmitButtonAni(bool enabled)
    {
        if (!isControlling && enabled)
        {
            return;
        }
        if (submitBtn == null)
        {
            return;
        }
        TweenColor color = submitBtn.gameObject.GetComponent<TweenColor>();
        if (color == null)
        {
            color = submitBtn.gameObject.AddComponent<TweenColor>();
            color.from = new Color(1f, 1f, 1f, 1f);
            color.to = new Color(1f, 1f, 1f, 0.3f);
            color.style = UITweener.Style.PingPong;
            color.duration = 1.5f;
            color.method = UITweener.Method.Linear;

        }
        // Skips the work if the tween is already in the requested state.
        if (color.enabled == enabled)
        {
            return;
        }
        color.enabled = enabled;
        // A stopped tween can leave the sprite partly faded, so its colour is set back to opaque
        // white.
        if (!enabled)
        {
            UISprite _btnSprite = submitBtn.GetComponentInChildren<UISprite>();
            if (_btnSprite != null)
            {
                _btnSprite.color = new Color(1, 1, 1, 1);
            }

        }
    }

    /// <summary>
    /// Swaps the submit button between the grey sprite and the normal 1/2 sprite pair. The phone
    /// layout uses its own prefixed sprite names; disabling also stops the pulse.
    /// </summary>
    void SubmitButtonEnabled(bool enabled)
    {
        string sn = string.Empty;
        if (!enabled)
        {
            SubmitButtonAni(false);
            if (Game.getGame().currentDevice == DeviceType.phone)
            {
                sn = "Phone_OW_SubmitGrey";
            }
            else
            {
                sn = "OW_SubmitGrey";
            }
            submitBtn.normalSprite = sn;
            submitBtn.hoverSprite = sn;
            submitBtn.pressedSprite = sn;

        }
        else
        {
            if (Game.getGame().currentDevice == DeviceType.phone)
            {
                sn = "Phone_OW_Submit";
            }
            else
            {
                sn = "OW_Submit";
            }
            submitBtn.normalSprite = sn + "1";
            submitBtn.hoverSprite = sn + "2";
            submitBtn.pressedSprite = sn + "2";
            sn += "1";
        }

        UISprite _btnSprite = submitBtn.GetComponentInChildren<UISprite>();
        if (_btnSprite != null)
        {
            _btnSprite.spriteName = sn;
            _btnSprite.MakePixelPerfect();
        }
    }

    /// <summary>
    /// Opens the in-battle settings view; the last flag passed differs only by whether the ship is
    /// dead. Volume changes are written back to Game through the two handlers.
    /// </summary>
    void openSettingView()
    {
        SettingView sv = NGUITools.AddChild(motherAnchor.gameObject, settingViewPrefab).GetComponent<SettingView>();
        if (currentShipController.isDie())
        {
            sv.initSettingView(Game.getGame().MusicVolume, Game.getGame().SoundVolume, true, true);
        }
        else
        {
            sv.initSettingView(Game.getGame().MusicVolume, Game.getGame().SoundVolume, true, false);
        }
        sv.musicEvent += onMusicVolume;
        sv.soundEvent += onSoundVolume;
    }

    /// <summary>
    /// Offers leaving the battle only before a result exists; once a winner is known the settlement
    /// window handles the end.
    /// </summary>
    public void openExit()
    {
        if (Game.getGame().info5106._gamewinner != -1)
        {
            return;
        }
        exitBtn.SetActiveRecursively(true);

        TipView tView = NGUITools.AddChild(motherAnchor.gameObject, tipViewPrefab).GetComponent<TipView>();
        tView.initTipView(TipType.MessageWith2Button, Localization.instance.Get("Public_Tip"), Localization.instance.Get("InGame_YouAreDone"), Localization.instance.Get("InGame_QuitBattle"), Localization.instance.Get("InGame_StayInBattle"));
        tView.sureEvent += exit;
    }

    void sureExit()
    {
        TipView tView = NGUITools.AddChild(motherAnchor.gameObject, tipViewPrefab).GetComponent<TipView>();
        tView.initTipView(TipType.MessageWith2Button, Localization.instance.Get("Public_Tip"), Localization.instance.Get("InGame_SureExit"), Localization.instance.Get("Public_Yes"), Localization.instance.Get("Public_No"));
        tView.sureEvent += exit;
    }

    /// <summary>
    /// Exit runs as a coroutine so the request is sent on the next frame instead of inside the
    /// dialog's button event.
    /// </summary>
    void exit()
    {
        StartCoroutine(exitYield());
    }

    /// <summary>
    /// Sends 5502 for the battle, sets the return screen type and waits three frames before loading
    /// the user info scene.
    /// </summary>
    IEnumerator exitYield()
    {
        yield return null;
        JSONObject submitRequest = new JSONObject(JSONObject.Type.OBJECT);
        submitRequest.AddField("cmd", 5502);
        submitRequest.AddField("battleId", Game.getGame().battleId);
        Game.getGame()._openScreenUserInfoType = OpenScreenUserInfoType.GAME_LOGIN_TYPE_LOGOUT_GAME_BACK;
        Game.getGame().getRequest().SendGet(submitRequest);
        yield return null;
        yield return null;
        yield return null;
        Application.LoadLevel("ScreenUserInfo");
    }

    void onMusicVolume(float val)
    {
        Game.getGame().MusicVolume = val;
        Debug.Log("MusicVolume is " + val);
    }

    void onSoundVolume(float val)
    {
        Game.getGame().SoundVolume = val;
    }

    #endregion

    #region 聊天
    /// <summary>
    /// On phones each chat line is sized from the aspect ratio: at 16:9, 800*1.778-610 rounds to
    /// 812.
    /// </summary>
    void recountChatLabels()
    {
        if (Game.getGame().currentDevice == DeviceType.phone)
        {
            for (int i = 0; i < chatLabels.Length; i++)
            {
                chatLabels[i].lineWidth = Mathf.RoundToInt(800 * ((float)Screen.width / Screen.height) - 610);
            }
        }
    }

    /// <summary>
    /// Fills the labels newest first: label 0 shows the last chat, label 1 the one before, and
    /// labels past the list are emptied. Each line gets a channel colour and prefix.
    /// </summary>
    void changeChatLabels()
    {
        List<sProt5400> chats = Game.getGame().ChatList;
        for (int i = 0; i < chatLabels.Length; i++)
        {
            int t = chats.Count - 1 - i;
            if (t >= 0)
            {

                sProt5400 c = chats[t];

                enumChannelId channel = (enumChannelId)c._channelId;
                string msg = string.Empty;
                if (channel == enumChannelId.cPrivate || channel == enumChannelId.cVoicePrivate)
                {
                    if (c._playerId == Game.getGame().playid)
                    {
                        chatLabels[i].color = UsefulMath.color256(254, 178, 254, 255.0f);//私聊
                        msg += "[ " + Localization.instance.Get("Chat_Private") + " ] " + Localization.instance.Get("Chat_To") + " [" + c.TargetPlayerNickName + "]" + Localization.instance.Get("Chat_Say") + ": ";
                    }
                    else
                    {
                        chatLabels[i].color = UsefulMath.color256(254, 178, 254, 255.0f);//私聊
                        msg += "[ " + Localization.instance.Get("Chat_Private") + " ] [" + c._playerNickName + "]" + Localization.instance.Get("Chat_Say") + ": ";
                    }
                    // Voice messages replace their stored text with a voice tag and their length
                    // to one decimal, so 2.46 shows as 2.5; this overwrites the message in the
                    // shared chat list.
                    if (c._messageType == 1)
                    {//voice
                        c._message = "[" + Localization.instance.Get("Chat_Voice") + "]" + Localization.instance.Get("Chat_VoicePeriod") + " :" + string.Format("{0:0.0}", c._voicePeriod) + "''";
                    }
                    msg += c._message;
                }
                else if (channel == enumChannelId.cTeam || channel == enumChannelId.cVoiceTeam)
                {
                    chatLabels[i].color = UsefulMath.color256(112, 236, 250, 255.0f);//团队
                    msg += "[ " + Localization.instance.Get("Chat_Team") + " ] [" + c._playerNickName + "]" + Localization.instance.Get("Chat_Say") + ": ";
                    if (c._messageType == 1)
                    {//voice
                        c._message = "[" + Localization.instance.Get("Chat_Voice") + "]" + Localization.instance.Get("Chat_VoicePeriod") + " :" + string.Format("{0:0.0}", c._voicePeriod) + "''";
                    }
                    msg += c._message;
                }
                else if (channel == enumChannelId.cRoom || channel == enumChannelId.cVoiceRoom)
                {
                    chatLabels[i].color = UsefulMath.color256(255, 216, 0, 255.0f);//房间
                    msg += "[ " + Localization.instance.Get("Chat_Room") + " ] [" + c._playerNickName + "]" + Localization.instance.Get("Chat_Say") + ": ";
                    if (c._messageType == 1)
                    {//voice
                        c._message = "[" + Localization.instance.Get("Chat_Voice") + "]" + Localization.instance.Get("Chat_VoicePeriod") + " :" + string.Format("{0:0.0}", c._voicePeriod) + "''";
                    }
                    msg += c._message;
                }
                else if (channel == enumChannelId.cSystem || channel == enumChannelId.cSystemBoard)
                {
                    // Only system lines turn on encoding, so colour codes in their text are
                    // rendered rather than shown literally.
                    chatLabels[i].supportEncoding = true;
                    chatLabels[i].color = UsefulMath.color256(255, 250, 200, 255.0f);//系统
                    msg += "[ " + Localization.instance.Get("Chat_System") + " ] : ";
                    msg += c._message;
                }

                // The number of characters that fit is estimated from the width ratio: 100
                // characters measuring 600 against a 500 line width give 100*(450/600)=75, so 72
                // characters are kept plus an ellipsis.
                Vector2 unitSize = chatLabels[i].font.CalculatePrintedSize(msg, true, UIFont.SymbolStyle.None) * chatLabels[i].transform.localScale.x;
                int safeLength = Mathf.FloorToInt(msg.Length * ((chatLabels[i].lineWidth * 0.9f) / unitSize.x));
                if (msg.Length <= safeLength)
                {
                    chatLabels[i].text = msg;
                }
                else
                {
                    // When the estimate is 3 or less, the label keeps its previous text.
                    if (safeLength > 3)
                    {
                        chatLabels[i].text = msg.Substring(0, safeLength - 3) + "...";
                    }

                }
            }
            else
            {
                chatLabels[i].text = string.Empty;
            }

        }
    }
    #endregion

    #region 技能按钮
    /// <summary>
    /// Clears the button root and creates 20 pie-menu buttons, each with its labels and a CD
    /// progress bar, all hidden until UpdatePopUp shows the ones needed.
    /// </summary>
    void InitPieMenu()
    {
        foreach (Transform t in _skillBtnRoot.transform)
        {
            Destroy(t.gameObject);
        }
        // Destroy takes effect only at the end of the frame, so the old children are detached now
        // and Reposition lays out only the new buttons.
        _skillBtnRoot.transform.DetachChildren();
        GameObject skillBtnPrefab = Resources.Load("UI/PieMenuSkillButton") as GameObject;
        _skillBtns = new PieMenuSkillButton[20];
        for (int i = 0; i < 20; i++)
        {
            _skillBtns[i] = new PieMenuSkillButton();
            GameObject skillBtn = NGUITools.AddChild(_skillBtnRoot, skillBtnPrefab);
            // Names run from 10 to 29, all two digits, so sorting by name keeps the index order.
            skillBtn.name = (i + 10).ToString();
            _skillBtns[i]._button = skillBtn.GetComponentInChildren<UIImageButton>();
            _skillBtns[i]._name = skillBtn.transform.Find("SkillBtn/Name").GetComponent<UILabel>();
            _skillBtns[i]._depotCount = skillBtn.transform.Find("SkillBtn/Count").GetComponent<UILabel>();
            _skillBtns[i]._diamond = skillBtn.transform.Find("SkillBtn/Diamond").GetComponent<UISprite>();
            _skillBtns[i]._price = skillBtn.transform.Find("SkillBtn/Price").GetComponent<UILabel>();
        }
        _skillBtnRoot.GetComponent<UITable>().Reposition();

        //cdbar add to SkillBtn
        for (int i = 0; i < _skillBtns.Length; i++)
        {
            GameObject barPrefab = Resources.Load("UI/CDProgressBar") as GameObject;
            GameObject bar = GameObject.Instantiate(barPrefab) as GameObject;
            bar.transform.parent = _skillBtns[i]._button.transform;
            bar.transform.position = Vector3.zero;
            bar.transform.localPosition = Vector3.zero;
            bar.transform.localScale = new Vector3(1, 1, 1);
            //设置cd外形的尺寸
            if (Game.getGame().currentDevice == DeviceType.phone)
            {
                // The CD overlay is scaled to the button size of the layout: 100 on phones, 66
                // elsewhere.
                bar.GetComponentInChildren<UISprite>().transform.localScale = new Vector3(100, 100, 1);
            }
            else
            {
                bar.GetComponentInChildren<UISprite>().transform.localScale = new Vector3(66, 66, 1);
            }
            UISlider _slider = bar.GetComponent<UISlider>();
            _slider.sliderValue = 0;
        }

        foreach (PieMenuSkillButton sbtn in _skillBtns)
        {
            sbtn._button.gameObject.SetActiveRecursively(false);
        }
    }
    /// <summary>
    /// 动态显示CD时间
    /// </summary>
    /// <param name="skillbutton">按钮</param>
    /// <param name="skillId"></param>
    void SetCDProgressBar(UIImageButton skillbutton, int skillId)
    {
        if (skillbutton != null)
        {
            sProt5110SkillCDkey _tempSkillKey = Game.getGame().getTempSkillCDkey(skillId);
            UISlider _slider = skillbutton.transform.GetComponentInChildren<UISlider>();
            if (_slider != null)
            {
                if (_tempSkillKey._skillCurCDkeyNum == _tempSkillKey._skillCDkeyNum)
                {
                    _slider.sliderValue = 0.0f;
                }
                else if (_tempSkillKey._skillCurCDkeyNum == 0 && _tempSkillKey._skillCDkeyNum > 0)
                {
                    _slider.sliderValue = 1.0f;
                }
                else
                {
                    _slider.sliderValue = 1.0f - (float)(_tempSkillKey._skillCurCDkeyNum) / (float)(_tempSkillKey._skillCDkeyNum);
                }
            }
        }
    }

    /// <summary>
    /// Empties every CD overlay, as StartAni does when planning ends.
    /// </summary>
    void HideCDProgressBar()
    {
        foreach (PieMenuSkillButton skillbtn in _skillBtns)
        {
            UISlider _slider = skillbtn._button.transform.GetComponentInChildren<UISlider>();
            if (_slider == null)
            {
                continue;
            }
            _slider.sliderValue = 0.0f;
        }

    }

    /// <summary>
    /// 弹出窗口回调
    /// </summary>
    /// <param name="userData"></param>
    /// <param name="btIndex"></param>
    private void WSMessageBoxCallback(int userData, int btIndex)
    {
        switch ((WSMessageBoxTag)userData)
        {
            case WSMessageBoxTag.WSMessageBox_Tag_GameGUI_ExitBattle:
                {
                    //退出战斗
                    exit();
                }
                break;               
        }
    }

    #endregion
}
