/*
 * Builds and runs the adventure map. The first Refresh creates one island object for each
 * CheckPoint in Mode1Control.Layers, named "layer_index", and draws a curved road object between
 * each pair of connected points. It also adds pointer icons for the boss and for the hero. Every
 * Refresh then puts the ship marker on Mode1Control.currentPoint, relights every point reachable
 * from it (jumping across maelstrom pairs) and scrolls to it. OnClick selects a point and offers
 * confirm only for a connected point in the next layer, and ConfirmEvent spends action points, may
 * roll a sinking, moves the current point and starts the battle, tavern, shop, event, maelstrom or
 * boss flow. CheckPoint.ShowState is the shared lit flag read by highlighting and the flag colour,
 * and the confirming field blocks all input from confirm until the next Refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

public class MapView : ViewBase<MapView>
{
    /// <summary>
    /// Scrolled container that parents every island, road and the ship; every lookup by name goes
    /// through its direct children, so names must stay unique there.
    /// </summary>
    GameObject Content;
    RectTransform ContentRect;
    GameObject roadPrefab;
    /// <summary>
    /// Island object the ship currently stands on; ReplacePoint hides it while the ship is shown,
    /// and callers re-show it whenever they remove the ship.
    /// </summary>
    GameObject lastPointGO;
    CheckPoint currentSelectPoint; //选中的节处
    /// <summary>
    /// Vertical spacing between layers and horizontal half-spacing between points; both feed the
    /// positions in CreateCheckPoint and the scroll target formula in Refresh and MoveToIsland.
    /// </summary>
    int height = 360;
    int width = 230;
    GameObject BossGO;      //Boss的图标
    /// <summary>
    /// Compared against in ReplacePoint; because it starts at 1, the first ship placed with more
    /// than 50 action points gets no repair effect.
    /// </summary>
    int lastBoatType = 1;   //上一次船的状态
    Button BackButton;
    Button ConfirmButton;
    Image ConfirmImage;  //黄和红 换图
    LocalizationListener ConfirmText;
    Image ConfirmTextImage;
    Animator mapflag;
    Animator IsLandFlag;
    Image FlagImage1;
    Image FlagImage2;
    Image FlagImage;
    LocalizationListener FlagText;
    LocalizationListener BottomText;
    GameObject HeroIcon;
    GameObject HuntBossIcon;
    ScrollRect MapScroll;
    /// <summary>
    /// Stored by Open_CheckMap and run once by ConfirmEvent when check mode is left.
    /// </summary>
    UnityAction checkCallBack;
    bool isCheck;   //查看模式
    /// <summary>
    /// Set at the start of ConfirmEvent and by GiveUpGame; only Refresh clears it, so taps are
    /// ignored until the map is refreshed again.
    /// </summary>
    bool confirming;    //确认中标记
    /// <summary>
    /// Filled by FindAllMaelCheckPoint with the first two type 4 points in layer order; lightPoint
    /// and EnterMaelAnimation treat index 0 and 1 as partners.
    /// </summary>
    CheckPoint[] MaelCheckPoints;   //存储两个漩涡点
    List<CheckPoint> EventCheckPoints;  //存储所有的事件点
    Vector2 targetPos = Vector2.zero;
    bool MoveToTarget;

    /// <summary>
    /// LateUpdate only watches for outside taps while this is true.
    /// </summary>
    bool isSelect;  //记录岛屿选中状态
    public void Open()
    {
        Open(null);
    }
    /// <summary>
    /// Starts the world's map music, then either re-shows an already built view or runs the first
    /// open.
    /// </summary>
    public override void Open(UnityAction OnInit = null)
    {
        // Only worlds 1 to 3 have a map track here; any other value makes no BGM call.
        switch (Global.World)
        {
            case 1:
                SingletonComponent<AudioManager>.Instance.BGMPlay("SOUNDTRACKS/PIRATE_MAP", 1);
                break;
            case 2:
                SingletonComponent<AudioManager>.Instance.BGMPlay("SOUNDTRACKS/UNDEAD_MAP", 1);
                break;
            case 3:
                SingletonComponent<AudioManager>.Instance.BGMPlay("SOUNDTRACKS/SOUL_MAP", 1);
                break;
            default:
                break;
        }

        if (isInit)
        {
            // Returning here also skips base.Open and the quick save, so opening a visible map
            // again does nothing.
            if (gameObject.activeSelf) return;
            gameObject.SetActive(true);
            base.Open(OnInit);
        }
        else
        {
            base.Open(OnInit);
            //添加引导info
            if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_Map") == 0)
            {
                // Relies on ContentRect already being set by the first Refresh. The content grows
                // by 500 and shifts by 500 while the two tutorial pages show, and the same 500 is
                // taken back only when the second page closes, so both changes must stay matched.
                ContentRect.sizeDelta += new Vector2(0, 500);
                ContentRect.anchoredPosition += new Vector2(0, 500);
                ViewBase<TutorialView>.Instance.OpenNoClose("Tutorial_Map", Vector2.zero, () =>
                {
                    ViewBase<TutorialView>.Instance.Open("Tutorial_Map1", Vector2.zero, () =>
                   {
                       ContentRect.sizeDelta -= new Vector2(0, 500);
                       ContentRect.anchoredPosition -= new Vector2(0, 500);
                   });
                });
            }            
        }
        // Runs on every open that gets this far, so coming back from a battle, shop, tavern or
        // event through Open saves the new position.
        Singleton<Utils_GameSave>.Instance.QuickSave();
    }
    /// <summary>
    /// Builds the map on the first call. Every call then resets the buttons for normal or check
    /// mode, rebuilds the ship at the current point, relights reachable points, scrolls and updates
    /// the event and pointer icons.
    /// </summary>
    public override void Refresh()
    {
        //刷新主角状态栏
        ViewBase<HeroStateView>.Instance.ShowHeroState("UI_Text_Map");
        // One-time construction in a fixed order: CreateRoad looks up islands made by
        // CreateCheckPoint, BossGO is found among them, and FindAllMaelCheckPoint must fill its
        // collections before ShowCanPassRoad and RefreshEventIcon below read them.
        if (!isInit)
        {
            SingletonComponent<PrefabManager>.Instance.InitMapPrefabDictionart();
            //初始化需要使用到的资源
            roadPrefab = Resources.Load("Prefab/ViewElement/roadPrefab1") as GameObject;
        
            //初始化各个组件
            Content = transform.Find("Viewport/Content").gameObject;
            ContentRect = Content.GetComponent<RectTransform>();
            // Height is one extra layer of room minus one screen. With 10 layers and a screen
            // height of 1920 it is 10*360+360-1920 = 2040, which is also the upper clamp for
            // scroll targets.
            ContentRect.sizeDelta = new Vector2(0, Mode1Control.Layers.Count * height + height - Global.ScreenRealSize.y);
            mapflag = transform.Find("Mapflag").GetComponent<Animator>();
            BottomText = transform.Find("BottomBackGround/Bottom/Text").GetComponent<LocalizationListener>();
            // StageIndex is zero-based, so stage index 0 reads the key ending in 1.
            BottomText.Key = "UI_Text_Stage" + (Mode1Control.StageIndex + 1);

            ConfirmButton = transform.Find("BodyPanel/ConfirmButton").GetComponent<Button>();
            ConfirmImage = transform.Find("BodyPanel/ConfirmButton/ButtonImage").GetComponent<Image>();
            ConfirmText = transform.Find("BodyPanel/ConfirmButton/Text").GetComponent<LocalizationListener>();
            ConfirmTextImage = transform.Find("BodyPanel/ConfirmButton/Image").GetComponent<Image>();
            BackButton = transform.Find("BodyPanel/BackButton").GetComponent<Button>();
            // The back button reuses ConfirmEvent; it is only shown in check mode, where
            // ConfirmEvent runs the callback and hides the map.
            BackButton.onClick.AddListener(ConfirmEvent);

            //选点的旗子
            IsLandFlag = transform.Find("BodyPanel/Flag").GetComponent<Animator>();
            // Kept hidden by zero scale until OnClick attaches it to a point and sets scale one.
            IsLandFlag.transform.localScale = Vector3.zero;
            // Flag1 and Flag2 only hold sprites; OnClick copies one of them into this image for
            // lit or unlit points.
            FlagImage = IsLandFlag.transform.Find("Flag").GetComponent<Image>();
            FlagImage1 = IsLandFlag.transform.Find("Flag1").GetComponent<Image>();
            FlagImage2 = IsLandFlag.transform.Find("Flag2").GetComponent<Image>();
            FlagText = FlagImage.transform.Find("Text").GetComponent<LocalizationListener>();

            CreateCheckPoint(Mode1Control.Layers);
            CreateRoad(Mode1Control.Layers);
            //记录Boss位置
            BossGO = Content.transform.Find((Mode1Control.Layers.Count - 1) + "_0").gameObject;
            MapScroll = transform.GetComponent<ScrollRect>();
            MapScroll.onValueChanged.AddListener(OnMapMove);
            //生成Boss的挂钩
            HuntBossIcon = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/HuntIcon", new Vector3(0, 300, 0), Vector3.one, transform.Find("Viewport"));
            Image BossBodyImage = HuntBossIcon.transform.GetComponent<Image>();
            Image BossIocnImage = HuntBossIcon.transform.Find("HuntIcon").GetComponent<Image>();
            HuntBossIcon.GetComponent<Button>().onClick.AddListener(MoveToBoss);
            BossIocnImage.sprite =SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("BossIcon",
                EnemyTeamDictionary.GetParam(Global.AdventureData.GetValue("BossTeam")).EnemyTeamIcons[0]) ;
            BossBodyImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Map_BossIcon_dark");

            //生成 主角的 挂钩
            HeroIcon = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/HuntIcon", new Vector3(0, -540, 0), Vector3.one, transform.Find("Viewport"));
            HeroIcon.name = "HeroIcon";
            Image HuntBodyImage = HeroIcon.transform.GetComponent<Image>();
            Image HuntIocnImage = HeroIcon.transform.Find("HuntIcon").GetComponent<Image>();
            HeroIcon.GetComponent<Button>().onClick.AddListener(MoveToHero);
            HuntIocnImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("BossIcon", "Map_BossIcon_hero" + AdventureData.CurrentSkin.HeroID);
            HuntBodyImage.sprite =SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Map_BossIcon_white");

            //根据当前关卡数，设置地图背景图
            Content.GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("Backgrounds_Images",WorldConfigDictionary.GetParam(Global.World).MapBackGround);

            //活动随机地图任意点显示一个岛探险事件
            if (Global.Mode == (int)Mode.Arena && Global.AdventureData.GetValue("HuntEventState") == 1)
            {
                // Only in Arena mode with HuntEventState 1: every type 3 point's name is
                // collected, and one picked at random gets a chest marker 200 above it, with no
                // click handler.
                List<string> HuntEventAllPoses = new List<string>();
                foreach (var layer in Mode1Control.Layers)
                {
                    foreach (var cp in layer.m_CheckPoints)
                    {
                        if (cp.type == 3)
                        {
                            HuntEventAllPoses.Add(cp.pointlayer + "_" + cp.pointIndex);
                        }
                    }
                }
                Transform HuntParent = Content.transform.Find(HuntEventAllPoses[Utils_Mathf.Range(0, HuntEventAllPoses.Count)]);
                GameObject HuntEvent = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/HuntIcon", new Vector3(0, 200, 0), Vector3.one, HuntParent);
                HuntEvent.name = "HuntEvent";
                Image HuntEventBodyImage = HuntEvent.transform.GetComponent<Image>();
                Image HuntEventIocnImage = HuntEvent.transform.Find("HuntIcon").GetComponent<Image>();
                HuntEventIocnImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons","Map_BossIcon_chest01");
                HuntEventBodyImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Map_BossIcon_white");
            }


            // Both run once after construction, delayed: the stage banner at 0.33 s and the
            // achievement stage start at 1.66 s.
            Invoke("ShowStageFlag", 0.33f);
            Invoke("EnterStage", 1.66f);
            //找到所有漩涡
            FindAllMaelCheckPoint();
        }


        // Cleared on every call so repeated refreshes never stack ConfirmEvent handlers.
        ConfirmButton.onClick.RemoveAllListeners();
        if (isCheck)
        {
            BackButton.gameObject.SetActive(true);
            ConfirmButton.gameObject.SetActive(false);
        }
        else
        {
            BackButton.gameObject.SetActive(false);
            // In normal mode the confirm button stays hidden until OnClick picks a connected point
            // in the next layer.
            ConfirmButton.gameObject.SetActive(false);
            ConfirmTextImage.gameObject.SetActive(true);
            ConfirmButton.onClick.AddListener(ConfirmEvent);
        }
        //游戏开始设定到初始位置
       float targetY = Mode1Control.Layers.Count * height + height;
        // Holding any action points resets the sinking chance to its floor of 25, so it only
        // builds up across consecutive moves made at zero points.
        if (Mode1Control.ActionPoint > 0)
        {
            Global.AdventureData.SetData("Sink_Probability", 25);
        }
        if (Mode1Control.currentPoint != null)
        {
            // Any old ship is removed before ReplacePoint makes a new one, because every lookup
            // uses the single name Ship.
            if (Content.transform.Find("Ship") != null)
            {
                Destroy(Content.transform.Find("Ship").gameObject);
            }
            CheckPoint cp = Mode1Control.currentPoint;
            lastPointGO = GetIsLandGameObject(cp);
            ShowCanPassRoad(cp);
            // Puts the current island near mid-screen. Islands sit at pointlayer*360 - Count*180,
            // so with 10 layers and a 1920 screen a layer 5 point has y 0 and gives 1800 - 0 - 960
            // - 180 + 90 = 750; a layer 0 point gives 2550, clamped to 2040.
            targetY = Mathf.Clamp((Mode1Control.Layers.Count * height / 2) - cp.pos.y - Global.ScreenRealSize.y / 2 - height / 2 + height/4,
              0,
                Mode1Control.Layers.Count * height + height - Global.ScreenRealSize.y);
            ReplacePoint(lastPointGO);
        }
        ContentRect.anchoredPosition = new Vector3(0, targetY);
        // Clears the flag set by ConfirmEvent or GiveUpGame, so taps work again.
        confirming = false;
        RefreshEventIcon();
        base.Refresh();
        // Places the boss and hero pointers once, without waiting for a scroll event.
        UpdateBossIconPos();
    }
    public override void Close()
    {
        base.Close();
    }

    /// <summary>
    /// In check mode back acts like the back button; otherwise it asks to quit the run. base.Doback
    /// runs in both cases.
    /// </summary>
    public override void Doback()
    {
        if (isCheck)
        {
            ConfirmEvent();
        }
        else
        {
            MessageView.Msg_QuitPlay();
        }
        base.Doback();
    }

    //生成节点
    void CreateCheckPoint(List<Layer> layers)
    {
        foreach (var layer in layers)
        {
            int pointIndex = layer.m_CheckPoints.Length;
            foreach (var cp in layer.m_CheckPoints)
            {
                float add = 0;

                // x = (pointIndex*2 - count + 1) * width, so three points get -460, 0 and 460 and
                // two get -230 and 230. y = pointlayer*height - Count*height/2 (the two
                // half-height terms cancel), so with 10 layers layer 0 sits at -1800 and layer 9
                // at 1440. The same position is stored in cp.pos for scroll targets.
                Vector3 pos = new Vector3((cp.pointIndex * 2 - layer.m_CheckPoints.Length + 1) * width + add,
                    cp.pointlayer * height - layers.Count * height / 2 +height/2 - height / 2, //值域调整
                    0);
                GameObject checkPointgb = GetPrefab(cp);
                checkPointgb = Instantiate(checkPointgb);
                checkPointgb.transform.SetParent(Content.transform);
                // The layer_index name is the key used by GetIsLandGameObject, OnClick and
                // CreateRoad; it assumes pointIndex equals the point's position in m_CheckPoints,
                // since OnClick indexes the array with it.
                checkPointgb.name = cp.pointlayer + "_" + cp.pointIndex;
                checkPointgb.GetComponent<RectTransform>().anchoredPosition = pos;
                cp.pos = pos;
                SetIsLandInfo(checkPointgb, cp);
            }
        }
    }
    //获取关卡预设体
    GameObject GetPrefab(CheckPoint checkpoint)
    {
        // The type picks the prefab family and prefabType picks its variant; maelstroms have a
        // single prefab. Any type outside 0 to 5 returns null.
        GameObject gb = null;
        switch (checkpoint.type)
        {
            case 0:
                gb = SingletonComponent<PrefabManager>.Instance.GetMapPrefab("Island" + checkpoint.prefabType);
                break;
            case 1:
                gb = SingletonComponent<PrefabManager>.Instance.GetMapPrefab("Tavern" + checkpoint.prefabType);
                break;
            case 2:
                gb = SingletonComponent<PrefabManager>.Instance.GetMapPrefab("Shop" + checkpoint.prefabType);
                break;
            case 3:
                gb = SingletonComponent<PrefabManager>.Instance.GetMapPrefab("Event" + checkpoint.prefabType);
                break;
            case 4:
                gb = SingletonComponent<PrefabManager>.Instance.GetMapPrefab("Maelstrom");
                break;
            case 5:
                gb = SingletonComponent<PrefabManager>.Instance.GetMapPrefab("Boss" + checkpoint.prefabType);
                break;
        }
        return gb;
    }
    /// <summary>
    /// Shared by first construction and by islands rebuilt after a maelstrom: it resets scale after
    /// reparenting, writes the point's action point cost on its badge and wires the tap handler.
    /// </summary>
    void SetIsLandInfo(GameObject cpgb, CheckPoint cp)
    {
        cpgb.transform.localScale = Vector3.one;
        cpgb.transform.Find("ActionPoint/Text").GetComponent<Text>().color = Color.white;
        cpgb.transform.Find("ActionPoint/Text").GetComponent<Text>().text = cp.actionPoint.ToString();
        cpgb.transform.Find("ActionPoint").GetComponent<Image>().color = new Color32(21, 57, 60, 255);
        AddCheckPointEvent(cpgb);
    }
    /// <summary>
    /// Creates one road for each entry in a point's connectPointIndexs toward the next layer, so
    /// last-layer points must have none. Each entry is used as an array index into the next layer,
    /// matching the island naming.
    /// </summary>
    void CreateRoad(List<Layer> Layers)
    {
        //循环生成
        for (int i = 0; i < Layers.Count; i++)
        {
            Layer layer = Layers[i];
            for (int j = 0; j < layer.m_CheckPoints.Length; j++)
            {
                CheckPoint cp = layer.m_CheckPoints[j];
                for (int k = 0; k < cp.connectPointIndexs.Length; k++)
                {
                    // Double underscores and "to" keep road names apart from island names;
                    // SwitchCheckPoint and GetRoadGameObject rebuild this exact string.
                    string name = cp.pointlayer + "__" + cp.pointIndex + "to" + (cp.pointlayer + 1) + "__" + cp.connectPointIndexs[k];
                    Transform startCP = GetIsLandGameObject(cp).transform;
                    Transform endCP = GetIsLandGameObject(Layers[i + 1].m_CheckPoints[cp.connectPointIndexs[k]]).transform;
                    // Only the drawing is guarded; on an exception the layer index is logged and
                    // the remaining roads are still built.
                    try
                    {
                        CreateRoadBetweenTheCheckPoint(name, startCP, endCP);
                    }
                    catch
                    {
                        Debug.Log(i);
                    }
                }
            }
        }
    }
    void CreateRoadBetweenTheCheckPoint(string name, Transform startCP, Transform endCP)
    {
        GameObject roadCp = Instantiate(roadPrefab);
        RectTransform roadcpRecttrans = roadCp.GetComponent<RectTransform>();
        Road road = roadCp.GetComponent<Road>();
        roadCp.name = name;
        roadcpRecttrans.SetParent(Content.transform);
        // The road is centred between the two islands, lifted 30 units.
        roadcpRecttrans.localPosition = (startCP.localPosition + endCP.localPosition) / 2 + new Vector3(0, 30, 0);

        Vector3 sideBX = startCP.localPosition - roadcpRecttrans.localPosition;
        Vector3 sideEX = endCP.localPosition - roadcpRecttrans.localPosition;

        Vector3 sideMidX = (sideBX + sideEX) / 2;

        // 184 is taken off the centre-to-centre distance, then the length is snapped by its
        // remainder modulo 50: 7 to 24 rounds up to the next multiple, 0 to 6 drops by the
        // remainder plus 8, and 25 to 49 stays. Distance 500 gives 316, remainder 16, so 350; 488
        // gives 304, remainder 4, so 292; 520 gives 336, unchanged.
        int roadLength = (int)(Vector3.Distance(startCP.localPosition, endCP.localPosition)-184);
        int c = roadLength % 50;
        if (c < 25)
        {
            if (c > 6)
            {
                roadLength += 50 - c;
            }
            else
            {
                roadLength -=  (c+8);
            }
        }
     
        roadcpRecttrans.sizeDelta = new Vector2(20, roadLength);
        //计算两个点连线和y轴的夹角
        float weight = Vector3.Angle(endCP.position - startCP.position, Vector3.up);
        if (startCP.localPosition.x < endCP.localPosition.x)
        {
            weight *= -1;
        }
        roadcpRecttrans.localEulerAngles = new Vector3(0, 0, weight);

        // Earlier UI siblings draw first, so roads end up beneath every island and the ship.
        roadCp.transform.SetAsFirstSibling();//图层从上至下变换

        Vector2 curveControlPos;
        // Bend side and strength are stored in AdventureData under the road name, with 0 meaning
        // not chosen yet, so a map rebuilt after loading draws each road with the same curve.
        // Integer Random.Range excludes its max, so the side is 1 or 2.
        int leftOrRight1 = Global.AdventureData.GetValue(name + "_leftOrRight");
        if (leftOrRight1 == 0)
        {
            leftOrRight1 = Random.Range(1, 3);

            Global.AdventureData.SetData(name + "_leftOrRight", leftOrRight1);
        }

        int curveValue = Global.AdventureData.GetValue(name + "_curveValue");
        if (curveValue == 0)
        {
            // Gives 30 to 59.
            curveValue = Random.Range(30, 60);
            Global.AdventureData.SetData(name + "_curveValue", curveValue);
        }
        Global.AdventureData.SetData(name + "_curveValue", curveValue);
        // Side 2 bends toward +x, side 1 toward -x.
        if (leftOrRight1 > 1)
        {
            curveControlPos = new Vector2(curveValue, 0);
        }
        else
        {
            curveControlPos = new Vector2(-curveValue, 0);
        }
        // Roads tilted more than 45 degrees offset both ends by 10% of the bend; shallower ones
        // offset the end by 30%. Locally the road runs along y from -roadLength/2 to roadLength/2,
        // so the control y is 0. curveValue 40 on side 2 with length 350 on a steep road gives
        // start (4, -175), control (40, 0), end (4, 175).
        if (weight > 45 || weight < -45)
        {
            Vector2 curveStartPos = new Vector3(curveControlPos.x * 0.1f, -roadLength / 2);
            Vector2 curveEndPos = new Vector2(curveControlPos.x * 0.1f, roadLength / 2);
            float a = Vector2.Distance(curveStartPos, curveEndPos);
            curveControlPos.y = (curveStartPos.y + curveEndPos.y) / 2;
            // Only steep roads longer than 500 use the S-shaped variant.
            if (roadLength > 500)
            {
                road.GenerateSRoad(curveStartPos, curveControlPos, curveEndPos, 12, a, roadcpRecttrans);
            }
            else
            {
                road.GenerateRoad(curveStartPos, curveControlPos, curveEndPos, 12, a, roadcpRecttrans);
            }
        }
        else
        {
            Vector2 curveStartPos = new Vector3(curveControlPos.x * 0.1f, -roadLength / 2);
            Vector2 curveEndPos = new Vector2(curveControlPos.x * 0.3f, roadLength / 2);
            float a = Vector2.Distance(curveStartPos, curveEndPos);
            curveControlPos.y = (curveStartPos.y + curveEndPos.y) / 2;
            road.GenerateRoad(curveStartPos, curveControlPos, curveEndPos, 12, a, roadcpRecttrans);
        }
        roadCp.transform.localScale = Vector3.one;
    }
    #region 获取街道位置
    /// <summary>
    /// index selects an entry of start.connectPointIndexs, not a point index.
    /// </summary>
    public GameObject GetRoadGameObject(CheckPoint start, int index)
    {
        return Content.transform.Find(start.pointlayer + "__" + start.pointIndex + "to" + (start.pointlayer + 1) + "__" + start.connectPointIndexs[index]).gameObject;
    }
    /// <summary>
    /// Finds the island by its layer_index name among Content's direct children; after a maelstrom
    /// rebuild the replacement island carries the same name.
    /// </summary>
    GameObject GetIsLandGameObject(CheckPoint checkPoint)
    {
        string name = checkPoint.pointlayer + "_" + checkPoint.pointIndex;
        return Content.transform.Find(name).gameObject;
    }
    #endregion


    /// <summary>
    /// ShowState doubles as the visited mark for the recursive lighting, so every point is switched
    /// off first; without this, points lit from an earlier position would stop the walk early. The
    /// reset runs before currentPoint changes, which is harmless because SwitchCheckPoint only
    /// reads currentPoint when turning a point on.
    /// </summary>
    void ShowCanPassRoad(CheckPoint cp)
    {
        for (int i = 0; i < Mode1Control.Layers.Count; i++)
        {
            foreach (var checkPoint in Mode1Control.Layers[i].m_CheckPoints)
            {
                SwitchCheckPoint(checkPoint, false);
            }
        }
        Mode1Control.currentPoint = cp;
        lightPoint(Mode1Control.Layers, cp);
    }

    //点亮选中点的子节点
    void lightPoint(List<Layer> layers, CheckPoint cp)
    {
        // Already lit points end the walk, so shared children and the maelstrom pair are visited
        // once.
        if (cp.ShowState) return;
        // A maelstrom lights itself and continues from its partner, so everything downstream of
        // the other maelstrom counts as reachable too.
        if (cp.type == 4)
        {
            SwitchCheckPoint(cp, true);
            CheckPoint OtherMaelCheckPoint = (MaelCheckPoints[0] == cp) ? MaelCheckPoints[1] : MaelCheckPoints[0];
            LightTargetPoint(layers, OtherMaelCheckPoint);
        }
        else
        {
            LightTargetPoint(layers, cp);
        }
    }

    /// <summary>
    /// Lights cp and recurses into each next-layer point whose pointIndex appears in
    /// cp.connectPointIndexs, going back through lightPoint so maelstroms further on also jump.
    /// Last-layer points have no connections, so layers[pointlayer + 1] is never read past the end.
    /// </summary>
    private void LightTargetPoint(List<Layer> layers, CheckPoint cp)
    {
        if (cp.ShowState) return;
        SwitchCheckPoint(cp, true);
        if (cp.connectPointIndexs.Length > 0)
        {
            Layer layer = layers[cp.pointlayer + 1];
            foreach (var checkPoint in layer.m_CheckPoints)
            {
                for (int i = 0; i < cp.connectPointIndexs.Length; i++)
                {
                    if (checkPoint.pointIndex == cp.connectPointIndexs[i])
                    {
                        lightPoint(layers, checkPoint);
                    }
                }
            }
        }
    }

    //点亮、关闭点
    void SwitchCheckPoint(CheckPoint cp, bool state)
    {
        GameObject gbCheckPoint = GetIsLandGameObject(cp);
        if (gbCheckPoint == null)
        {
            Debug.Log(cp.pointlayer + "_" + cp.pointIndex);
        }
        // Only lit points accept taps.
        gbCheckPoint.transform.Find("Image").GetComponent<Button>().interactable = state;
        // The cost badge shows only on lit points in the layer right after the current point,
        // which are the immediate choices.
        gbCheckPoint.transform.Find("ActionPoint").gameObject.SetActive(state && cp.pointlayer == Mode1Control.currentPoint.pointlayer + 1 ? true : false);
        cp.ShowState = state;
        for (int i = 0; i < cp.connectPointIndexs.Length; i++)
        {
            string roadName = cp.pointlayer + "__" + cp.pointIndex + "to" + (cp.pointlayer + 1) + "__" + cp.connectPointIndexs[i];
            // Roads are only ever switched on here; both branches set the same dim colour, which
            // also clears the highlight OnClick puts on a chosen road.
            if (state)
            {
                Content.transform.Find(roadName).gameObject.SetActive(state);
                Content.transform.Find(roadName).GetComponent<Image>().color = new Color32(45, 45, 45, 160);
            }

            else
            {
                Content.transform.Find(roadName).GetComponent<Image>().color = new Color32(45, 45, 45, 160);
            }

        }
    }

    void AddCheckPointEvent(GameObject gb)
    {
        // Old listeners are removed so rebuilt islands and each new ship carry exactly one
        // handler; the lambda passes the object so OnClick can read its name.
        gb.transform.Find("Image").GetComponent<Button>().onClick.RemoveAllListeners();
        gb.transform.Find("Image").GetComponent<Button>().onClick.AddListener(() => OnClick(gb));
    }

    /// <summary>
    /// Opens the map in check mode: taps only place the flag, the back button replaces confirm, and
    /// ConfirmEvent runs CallBack and hides the view. SetAsLastSibling draws it above sibling
    /// views.
    /// </summary>
    public void Open_CheckMap(UnityAction CallBack)
    {
        checkCallBack = CallBack;
        transform.SetAsLastSibling();
        isCheck = true;
        //要显示当前节点前后的节点，用于拍卖行，和地图退出时的节点
        if (isInit)
        {
            gameObject.SetActive(true);
        }
        else
        {
            Open();
        }
        Refresh();
    }

    /// <summary>
    /// 实时更新小船的ap值
    /// </summary>
    public void UpdateActionPointOnShip()
    {
        // Expects a ship to exist, which means a Refresh with a current point has placed one.
        GameObject ship = Content.transform.Find("Ship").gameObject;
        ship.transform.Find("ActionPoint/Text").GetComponent<Text>().text = Mode1Control.ActionPoint.ToString();
    }
    void ShowStageFlag()
    {
        // The banner plays only when AdventureData.Level is 0; the trigger uses the one-based
        // stage number.
        if (AdventureData.Level == 0)
        {
            mapflag.SetTrigger("enterstage" + (Mode1Control.StageIndex + 1));
        }
    }
    void EnterStage()
    {
        SingletonComponent<AchievementControl>.Instance.StartStage(Mode1Control.StageID);
    }
    /// <summary>
    /// 替换掉之前的节点
    /// </summary>
    /// <param name="pointGO"></param>
    void ReplacePoint(GameObject pointGO)
    {
        GameObject gbShip = null;
        int boatType = 0;//1满状态，2中状态，3残血状态
        // The ship model follows action points: above 50 gives Ship100 (type 1), 26 to 50 gives
        // Ship75 (type 2), 25 or less gives Ship25 (type 3), each with the Admiral_ prefix once
        // Hero_1006 is unlocked. For example, 40 points gives Ship75 and type 2.
        if (Mode1Control.ActionPoint > 50)
        {
            gbShip = SingletonComponent<PrefabManager>.Instance.GetMapPrefab(((Global.UnlockDatas.GetValue("Hero_1006") == 1) ? "Admiral_" : "") +"Ship"+ 100);
            boatType = 1;
        }
        else if (Mode1Control.ActionPoint > 25)
        {
            gbShip = SingletonComponent<PrefabManager>.Instance.GetMapPrefab(((Global.UnlockDatas.GetValue("Hero_1006") == 1) ? "Admiral_" : "") + "Ship" + 75);
            boatType = 2;
        }
        else
        {
            gbShip = SingletonComponent<PrefabManager>.Instance.GetMapPrefab(((Global.UnlockDatas.GetValue("Hero_1006") == 1) ? "Admiral_" : "") + "Ship" + 25);
            boatType = 3;
        }

        gbShip = Instantiate(gbShip);
        // Named Ship so OnClick recognises it and other methods can find or destroy it.
        gbShip.name = "Ship";
        gbShip.transform.SetParent(Content.transform);
        gbShip.transform.localScale = Vector3.one;
        gbShip.GetComponent<RectTransform>().localPosition = pointGO.transform.localPosition;
        gbShip.transform.Find("ActionPoint/Text").GetComponent<Text>().color = Color.white;
        gbShip.transform.Find("ActionPoint/Text").GetComponent<Text>().text = Mode1Control.ActionPoint.ToString();
        gbShip.transform.Find("ActionPoint").GetComponent<Image>().color = new Color32(21, 57, 60, 255);
        // The ship gets the island tap handler, so tapping it goes to OnClick's Ship branch.
        AddCheckPointEvent(gbShip);

        // The island under the ship is hidden; callers re-show lastPointGO whenever they remove
        // the ship.
        pointGO.SetActive(false);

        // Adds the repair effect when the type number rises compared with the previous call, e.g.
        // 1 to 2. It is inserted at the badge's sibling index so it draws just beneath the badge.
        if (boatType > lastBoatType)
        {
            int gbIndex = gbShip.transform.Find("ActionPoint").GetSiblingIndex();

            SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/Ship_Repair", new Vector3(140, 34, 0), Vector3.one, gbShip.transform)
            .transform.SetSiblingIndex(gbIndex);

        }
        lastBoatType = boatType;
    }

    void FindAllMaelCheckPoint()
    {
        // Rebuilt from scratch each time: only the first two type 4 points in layer order are
        // kept, any others go into neither collection, and type 3 points are listed once.
        MaelCheckPoints = new CheckPoint[2];
        EventCheckPoints = new List<CheckPoint>();
        int index = 0;
        for (int i = 0; i < Mode1Control.Layers.Count; i++)
        {
            foreach (CheckPoint cp in Mode1Control.Layers[i].m_CheckPoints)
            {
                if (cp.type == 4 && index < 2)
                {
                    MaelCheckPoints[index] = cp;
                    index++;
                }
                else if (cp.type == 3 && (!EventCheckPoints.Contains(cp)))
                {
                    EventCheckPoints.Add(cp);
                }
            }
        }
    }

    /// <summary>
    /// An icon appears only on lit event points whose config exists, has an icon and passes its
    /// Determine check against heroData; every other event point has its icon hidden.
    /// </summary>
    void RefreshEventIcon()
    {
        foreach (var cp in EventCheckPoints)
        {
            if (cp.ShowState)
            {
                EventConfig config = EventConfigDictionary.GetParam(cp.PointEventID);
                if (config != null && config.EventIcon != null
                    && DetermineInterPreter.InterPreter(config.Determine, AdventureData.heroData, AdventureData.heroData))
                {
                    LightEventIcon(cp, true);
                }
                else
                {
                    LightEventIcon(cp, false);
                }
            }
            else
            {
                LightEventIcon(cp, false);
            }
        }
    }
    /// <summary>
    /// 生成地图事件图标
    /// </summary>
    /// <param name="checkPoint"></param>
    /// <param name="state"></param>
    void LightEventIcon(CheckPoint checkPoint,bool state)
    {
        GameObject gb = GetIsLandGameObject(checkPoint);
        Image iconImg = gb.transform.Find("Icon").GetComponent<Image>();
        // When state is true but there is no config or icon, the icon is left as it was rather
        // than hidden.
        if (state)
        {
            EventConfig config = EventConfigDictionary.GetParam(checkPoint.PointEventID);
            if (config!=null)
            {
                if (config.EventIcon!=null)
                {
                    iconImg.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(string.Empty, config.EventIcon);
                    iconImg.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            iconImg.gameObject.SetActive(false);
        }
    }

    void TipProbabilityOfSuccessful()
    {
        // Shows the current Sink_Probability as a percentage in a tip offset from the confirm
        // button's canvas position.
        Vector2 pos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), ConfirmButton.transform);
        ViewBase<TipView>.Instance.ShowTip(Vector2.zero, (int)TipsViewType.UnderEverything,
                                           pos + new Vector2(-90, 170), new Vector2(90, -70),
                                           Global.AdventureData.GetValue("Sink_Probability") + "% " + LocalizationManager.GetParam("UI_Text_ProbabilityOfSuccessful"));
    }

    #region  OnClick
    void OnClick(GameObject gb)
    {
        // Ignored while a confirmation, maelstrom trip or sinking is in progress.
        if (confirming) return;

        string[] poses = gb.name.Split('_');
        // Tapping the ship selects the current point; tapping it again while that point is
        // selected deselects.
        if (gb.name == "Ship")
        {
            FlagText.Key = "UI_Text_Ship";
            if (!isCheck) {
                ConfirmButton.gameObject.SetActive(false);
            }
           
            if (currentSelectPoint == Mode1Control.currentPoint)
            {
                UnSelectMap();
                return;
            }
            currentSelectPoint = Mode1Control.currentPoint;
            ShowCanPassRoad(Mode1Control.currentPoint);
        }
        else
        {
            // Island names are layer_index, so the two parts index Layers and m_CheckPoints.
            CheckPoint cp = Mode1Control.Layers[int.Parse(poses[0])].m_CheckPoints[int.Parse(poses[1])];
            if (cp == currentSelectPoint)
            {
                UnSelectMap();
                return;
            }
            // Relights from the current point, which also dims a road highlighted by an earlier
            // selection.
            ShowCanPassRoad(Mode1Control.currentPoint);
            // Lit (reachable) points get the Flag1 sprite with black text, others Flag2 with
            // white.
            if (cp.ShowState)
            {
                FlagImage.sprite = FlagImage1.sprite;
                FlagText.SetColor(Color.black);
            }
            else
            {
                FlagImage.sprite = FlagImage2.sprite;
                FlagText.SetColor(Color.white);
            }
            switch (cp.type)
            {
                case 0:
                    FlagText.Key = "UI_Text_Fight";
                    break;
                case 1:
                    FlagText.Key = "UI_Text_Tavern";
                    break;
                case 2:
                    FlagText.Key = "UI_Text_MapShop";
                    break;
                case 3:
                    FlagText.Key = "UI_Text_Event";
                    break;
                case 4:
                    FlagText.Key = "UI_Text_Maelstrom";
                    break;
                case 5:

                    // Uses the boss team's own name key when it has one, else the generic boss
                    // label.
                    string bossName = EnemyTeamDictionary.GetParam(Global.AdventureData.GetValue("BossTeam")).EnemyTeamName;
                    if (bossName != null && bossName.Length > 0)
                    {
                        FlagText.Key = bossName;
                    }
                    else
                    {
                        FlagText.Key = "UI_Text_Boss";
                    }
                    break;
            }

            bool showConfirm = false;
            if (!isCheck)
            {
                // Confirm is offered only for a point in the next layer that one of the current
                // point's roads reaches; that road is highlighted and the button shows the point's
                // cost.
                if (Mode1Control.currentPoint.pointlayer + 1 == int.Parse(poses[0]))
                {
                    for (int i = 0; i < Mode1Control.currentPoint.connectPointIndexs.Length; i++)
                    {
                        GameObject gbRoad = GetRoadGameObject(Mode1Control.currentPoint, i);
                        if (int.Parse(poses[1]) == Mode1Control.currentPoint.connectPointIndexs[i])
                        {
                            gbRoad.GetComponent<Image>().color = new Color32(255, 255, 200, 255);
                            ConfirmText.Key = cp.actionPoint.ToString();
                            // With no action points left the button turns red and the sinking tip
                            // appears, because ConfirmEvent will roll for a sinking.
                            if (Mode1Control.ActionPoint > 0)
                            {
                                ConfirmText.SetColor(Utils_Color.Black_Text);
                                ConfirmImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", "Button_big");
                            }
                            else
                            {
                                ConfirmText.SetColor(Utils_Color.White);
                                TipProbabilityOfSuccessful();
                                ConfirmImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", "Button_bigRed");
                            }

                            showConfirm = true;
                            //添加引导info
                            if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_Map") == 0)
                            {
                                // Shown once, because Tutorial_Map is set right after, so this tip
                                // never repeats.
                                Vector2 pos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), ConfirmButton.transform);
                                ViewBase<TipView>.Instance.ShowTip(Vector2.zero, 1,
                                                                   new Vector2(pos.x - 420, pos.y + 200), new Vector2(420, -130),
                                                                   LocalizationManager.GetParam("Tutorial_ActionPoint"));
                                Global.SingleDatas.SetData("Tutorial_Map", 1);
                            }
                        }
                    }
                }
                // Any island tap in normal mode becomes the selection even when unreachable; the
                // confirm button then just stays hidden.
                currentSelectPoint = cp;
                ConfirmButton.interactable = true;
                ConfirmButton.onClick.RemoveAllListeners();
                ConfirmButton.onClick.AddListener(ConfirmEvent);
                ConfirmButton.gameObject.SetActive(showConfirm);
            }
        }
        // The flag is parented to the tapped object and sits 200 above it; isSelect lets
        // LateUpdate dismiss it on an outside tap.
        IsLandFlag.transform.SetParent(gb.transform);
        IsLandFlag.gameObject.SetActive(true);
        IsLandFlag.transform.localScale = Vector3.one;
        IsLandFlag.transform.localPosition = new Vector2(0, 200);
        IsLandFlag.SetTrigger("on");
        isSelect = true;
    }
    void ConfirmEvent()
    {
        if (confirming)
        {
            return;
        }
        confirming = true;
        if (isCheck) //查看
        {

            if (checkCallBack != null)
            {
                checkCallBack();
            }
            isCheck = false;
            transform.gameObject.SetActive(false);
        }
        else
        {
            // At zero action points every move rolls for sinking. The move goes ahead when rand is
            // above Sink_Probability, and the chance then rises by 25, clamped to 25..75. From 25,
            // a roll of 30 survives and raises it to 50; a later survival takes it to 75, where it
            // stays. Otherwise GiveUpGame runs and nothing else happens.
            if (Mode1Control.ActionPoint <= 0)
            {
                int probability = Global.AdventureData.GetValue("Sink_Probability");
                //创建一个随机数
                int rand = Utils_Mathf.Range(0, 125);
                //判断随机数是否大于沉没概率
                if (rand > probability)
                {
                    //沉没概率增加25
                    Global.AdventureData.SetData("Sink_Probability", Mathf.Clamp(probability + 25,25, 75));
                }
                else
                {
                    GiveUpGame();
                    return;
                }

            }
            
            
            // The move is committed before any view opens: level total, current point, then action
            // points, clamped to 0..ActionPointMax, so 10 minus a cost of 6 leaves 4 and 3 minus 6
            // leaves 0.
            Mode1Control.SetTotalLevel(currentSelectPoint.pointlayer);
            Mode1Control.currentPoint = currentSelectPoint;
            Mode1Control.ActionPoint = Mathf.Clamp(Mode1Control.ActionPoint - currentSelectPoint.actionPoint, 0, AdventureData.ActionPointMax);

            int type = currentSelectPoint.type;
            // A debug setting can force the point type, except for the boss.
            if (SingletonComponent<Test_Debug>.Instance.IsControlCheckPoint && type != 5)
            {
                type = SingletonComponent<Test_Debug>.Instance.FixedCheckPointType;
            }

            Global.SingleDatas.AddData("Island", 1);

            //根据知识点的类型显示view
            LayerConfig layerConfig = AdventureData.layerConfigs[currentSelectPoint.pointlayer - 1];
            // layerConfigs is read at pointlayer - 1, so the selected point must be in layer 1 or
            // later, which holds because only next-layer points can be confirmed.
            switch (type)
            {
                case 0://开始战斗
                    Global.AdventureData.AddData("FightCount", 1);
                    // Difficulty[0] and [1] go to GetEnemyTeam; a win opens the reward view and
                    // then reopens the map, a loss ends the run with 0.
                    SingletonComponent<BattleControl>.Instance.Init(SingletonComponent<AdventureControl>.Instance.GetEnemyTeam(
                        layerConfig.Difficulty[0], layerConfig.Difficulty[1]), () =>
                        {
                            ViewBase<RewardView>.Instance.Open(null, () =>
                            {
                                ViewBase<MapView>.Instance.Open();
                            });
                        }, () =>
                        {
                            SingletonComponent<AdventureControl>.Instance.EndGame(0);
                        });
                    break;
                case 1://打开酒馆
                    ViewBase<TavernView>.Instance.Open();
                    // OnClose = Open brings the map back when the tavern closes; shop and event do
                    // the same.
                    ViewBase<TavernView>.Instance.OnClose = Open;
                    Global.AdventureData.AddData("TavernCount", 1);
                    break;
                case 2://打开商店
                    ViewBase<ShopView>.Instance.Open();
                    ViewBase<ShopView>.Instance.OnClose = Open;
                    Global.AdventureData.AddData("ShopCount", 1);
                    break;
                case 3://事件
                    // The point's own event is used only if it has a positive id, a config, Enable
                    // or Repeat set to 1, and passes Determine; every other case draws a random
                    // event for the layer.
                    EventConfig config = null;
                    if (currentSelectPoint.PointEventID > 0)
                    {
                        config = EventConfigDictionary.GetParam(currentSelectPoint.PointEventID);
                    }
                    if (config!=null)
                    {
                        if (config.Enable == 1 || config.Repeat == 1)
                        {
                            if (DetermineInterPreter.InterPreter(config.Determine,
                                AdventureData.heroData, AdventureData.heroData))
                            {
                                ViewBase<EventView>.Instance.ShowEvent(config);
                            }
                            else
                            {
                                config = SingletonComponent<AdventureControl>.Instance.GetOneEvent(layerConfig);
                                ViewBase<EventView>.Instance.ShowEvent(config);
                            }
                        }
                        else
                        {
                            config = SingletonComponent<AdventureControl>.Instance.GetOneEvent(layerConfig);
                            ViewBase<EventView>.Instance.ShowEvent(config);
                        }
                    }
                    else
                    {
                        config = SingletonComponent<AdventureControl>.Instance.GetOneEvent(layerConfig);
                        ViewBase<EventView>.Instance.ShowEvent(config);
                    }
                    ViewBase<EventView>.Instance.OnClose = Open;
                    Global.AdventureData.AddData("EventCount", 1);
                    break;
                case 4://漩涡
                    // Returns early so the map stays visible and confirming stays set during the
                    // maelstrom animation; the Refresh at the end of OutMaelAnimation clears it.
                    StartCoroutine(EnterMaelAnimation());
                    return;
                case 5://Boss
                    int stageid = Mode1Control.StageID;
                    Global.AdventureData.AddData("FightCount", 1);
                    // BossID_ for the stage holds team ID * 10 + 2 while the fight runs and + 1
                    // after a win; team ID 7 gives 72, then 71.
                    int bossIDPlusTen = EnemyTeamDictionary.GetParam(Global.AdventureData.GetValue("BossTeam")).ID * 10;
                    Global.AdventureData.SetData("BossID_" + stageid, bossIDPlusTen + 2);
                    SingletonComponent<BattleControl>.Instance.Init(EnemyTeamDictionary.GetParam(Global.AdventureData.GetValue("BossTeam")),
                        () =>
                        {
                            Global.AdventureData.SetData("BossID_" + stageid, bossIDPlusTen + 1);
                            Global.AdventureData.AddData("BossCount", 1);
                            SDKHelper.Instance.Event("WinStage", stageid.ToString());
                            SingletonComponent<AdventureControl>.Instance.StartCoroutine(SingletonComponent<AdventureControl>.Instance.GlobalEventListener(GlobalEventEnum.WinBoss)); //触发赢得boss战事件

                            SingletonComponent<AchievementControl>.Instance.FinishStage(stageid);
                            //战斗完成时刷新一次boss状态
                            Global.AdventureData.SetData("BossID_" + stageid, bossIDPlusTen + 1);

                            // The last stage ends the run with 1; earlier stages show rewards and
                            // then BossOverView.
                            if (Mode1Control.StageIndex == Mode1Control.AllStageID.Length - 1)
                            {
                                SDKHelper.Instance.Event("StageSuccessReturn", stageid.ToString());
                                SingletonComponent<AdventureControl>.Instance.EndGame(1);
                            }
                            else
                            {
                                ViewBase<RewardView>.Instance.Open(null, () =>
                                {
                                    ViewBase<BossOverView>.Instance.Open();
                                });
                            }
                            SingletonComponent<AchievementControl>.Instance.RefreshAllAchievement(true);
                        }, () =>
                        {
                            SingletonComponent<AdventureControl>.Instance.StartCoroutine(SingletonComponent<AdventureControl>.Instance.GlobalEventListener(GlobalEventEnum.LoseBoss)); //触发输掉boss战事件
                            SingletonComponent<AdventureControl>.Instance.EndGame(0);
                        });
                    break;
            }
            //恢复UI
            if (type == 5)
            {
                // The boss path closes the view. Other types clear the selection, put the island
                // back, remove the ship and hide the map, so the next Open and Refresh place a
                // fresh ship on the new current point.
                Close();
            }
            else
            {
                try
                {
                    UnSelectMap();
                    lastPointGO.SetActive(true);
                    Destroy(Content.transform.Find("Ship").gameObject);
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e);
                }
                mapflag.gameObject.SetActive(false);
                transform.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 进出漩涡
    /// </summary>
    IEnumerator EnterMaelAnimation()
    {
        // MaskView blocks input until OutMaelAnimation closes it.
        ViewBase<MaskView>.Instance.Open();
        //不让继续点击地图
        CheckPoint EnterMaelCheckPoint = currentSelectPoint;
        // The selection was copied into EnterMaelCheckPoint first because UnSelectMap clears
        // currentSelectPoint.
        UnSelectMap();
        ConfirmButton.gameObject.SetActive(false);
        lastPointGO.SetActive(true);
        //生成漩涡的动画COPY
        GameObject maelStorm = GetIsLandGameObject(EnterMaelCheckPoint);
        // The animation copy is a child of the entry maelstrom's island, so it is destroyed
        // together with it.
        GameObject maelStormAnim = Instantiate(SingletonComponent<PrefabManager>.Instance.GetMapPrefab("Ship_Maelstrom"));
        maelStormAnim.transform.SetParent(maelStorm.transform);
        maelStormAnim.transform.localScale = Vector3.one;
        maelStormAnim.transform.localPosition = Vector3.zero;
        //删除当前船
        GameObject ship = Content.transform.Find("Ship").gameObject;
        Destroy(ship);

        // Both ends of the pair become ordinary points: a fight when the roll is above 50, else an
        // event, with prefab variant 1 and a fresh cost. Once neither is type 4, lightPoint no
        // longer jumps between them.
        EnterMaelCheckPoint.type = Utils_Mathf.Range(0, 100) > 50 ? 0 : 3;
        EnterMaelCheckPoint.prefabType = 1;
        EnterMaelCheckPoint.actionPoint = Utils_Mathf.Range(4, 9);

        CheckPoint OutMaelCheckPoint = (MaelCheckPoints[0] == EnterMaelCheckPoint) ? MaelCheckPoints[1] : MaelCheckPoints[0];
        OutMaelCheckPoint.type = Utils_Mathf.Range(0, 100) > 50 ? 0 : 3;
        OutMaelCheckPoint.prefabType = 1;
        OutMaelCheckPoint.actionPoint = Utils_Mathf.Range(4, 9);

        // New event points join EventCheckPoints so RefreshEventIcon covers them.
        if (EnterMaelCheckPoint.type == 3)
        {
            EventCheckPoints.Add(EnterMaelCheckPoint);
        }
        if (OutMaelCheckPoint.type == 3)
        {
            EventCheckPoints.Add(OutMaelCheckPoint);
        }

        // Replaces the entry point that ConfirmEvent stored, so the run continues from the exit
        // maelstrom; the scroll there cannot be cut short by a tap.
        Mode1Control.currentPoint = OutMaelCheckPoint;
        MoveToIsland(OutMaelCheckPoint, false);
        yield return new WaitForSeconds(1); //等待动画
        // After one second the entry maelstrom is replaced by an island of its new type at the
        // same position and with the same layer_index name.
        GameObject island = Instantiate(GetPrefab(EnterMaelCheckPoint));
        island.transform.parent = Content.transform;
        island.transform.localScale = Vector3.one;
        island.transform.localPosition = maelStorm.transform.localPosition;
        island.name = maelStorm.gameObject.name;
        lastPointGO = island;
        SetIsLandInfo(island, EnterMaelCheckPoint);
        
        Destroy(maelStorm.gameObject);
        StartCoroutine(OutMaelAnimation());

    }

    IEnumerator OutMaelAnimation()
    {
        // Reads the exit point from Mode1Control.currentPoint, which EnterMaelAnimation set.
        CheckPoint OutMaelCheckPoint = Mode1Control.currentPoint;
        GameObject maelStorm = GetIsLandGameObject(OutMaelCheckPoint);
        maelStorm.gameObject.SetActive(true);
        GameObject maelStormAnim = Instantiate(SingletonComponent<PrefabManager>.Instance.GetMapPrefab("Ship_Maelstrom"));
        maelStormAnim.transform.SetParent(maelStorm.transform);
        maelStormAnim.transform.localScale = Vector3.one;
        maelStormAnim.transform.localPosition = Vector3.zero;

        // ReplacePoint builds the ship at the rebuilt entry island and hides that island; the
        // island is shown again at once because the ship is then moved into the exit animation's
        // Ship1 child.
        ReplacePoint(lastPointGO);

        lastPointGO.gameObject.SetActive(true);

        GameObject ship = Content.transform.Find("Ship").gameObject;
        ship.transform.SetParent(maelStormAnim.transform.Find("Ship1"));
        ship.transform.localPosition = Vector3.zero;

        maelStormAnim.GetComponent<Animation>().Play("Ship1_Maelstrom_Out");
        SingletonComponent<AudioManager>.Instance.SoundPlay("EVENTACTION/OutOfMaelstrom", 0);
        // The badge stays hidden while the ship rides the out animation.
        ship.transform.Find("ActionPoint").gameObject.SetActive(false);

        yield return new WaitForSeconds(1);

        ship.transform.Find("ActionPoint").gameObject.SetActive(true);
        GameObject island = Instantiate(GetPrefab(OutMaelCheckPoint));
        island.transform.parent = Content.transform;
        island.transform.localScale = Vector3.one;
        island.transform.localPosition = maelStorm.transform.localPosition;
        island.name = maelStorm.gameObject.name;
        island.gameObject.SetActive(true);
        SetIsLandInfo(island, OutMaelCheckPoint);

        // The ship is moved back under Content before the maelstrom, and with it the animation
        // copy holding the ship, is destroyed.
        ship.transform.SetParent(Content.transform);
        // Renamed and destroyed immediately rather than at frame end, so the Refresh below finds
        // only the new island under this layer_index name.
        maelStorm.gameObject.name = "maelStorm";
        DestroyImmediate(maelStorm.gameObject, true);
        lastPointGO = island;
        ViewBase<MaskView>.Instance.Close();
        // Refresh destroys this ship, places a new one on the exit island and clears confirming.
        Refresh();
    }

    public void GiveUpGame()
    {
        // Sets confirming so no further map taps are handled; nothing here clears it.
        confirming = true;
        GameObject ship = Content.transform.Find("Ship").gameObject;
        ship.SetActive(false);
        UnSelectMap();
        // A sinking prefab (the Admiral_ variant once Hero_1006 is unlocked) replaces the hidden
        // ship at its position; GameManager.GiveUpGame runs after 3 seconds.
        GameObject gbShip = SingletonComponent<PrefabManager>.Instance.GetMapPrefab(((Global.UnlockDatas.GetValue("Hero_1006") == 1) ? "Admiral_" : "") +"Sink_Ship");
        //播放沉没音效
        SingletonComponent<AudioManager>.Instance.SoundPlay("BUTTONS/Sink", 0);
        gbShip = Instantiate(gbShip);
        gbShip.transform.SetParent(Content.transform);
        gbShip.transform.localScale = Vector3.one;
        gbShip.GetComponent<RectTransform>().localPosition = ship.transform.localPosition;
        mapflag.gameObject.SetActive(true);
        mapflag.SetTrigger("NotEnoughAP");
        StartCoroutine(Utils_Coroutine.WaitTime(3, SingletonComponent<GameManager>.Instance.GiveUpGame));
    }
    /// <summary>
    /// Called on every scroll change and by UpdateBossIconPos; the argument is not read.
    /// </summary>
    void OnMapMove(Vector2 pos)
    {
        RectTransform gb = BossGO.transform.Find("Image").GetComponent<RectTransform>();
        // When IsFallInContent reports the boss island's image inside the canvas rect, the pointer
        // sits 360 above it with no rotation.
        if (Utils_Transform.IsFallInContent(gb, Utils_Transform.GetCanvasRectTransform(), Vector2.zero))
        {
            HuntBossIcon.GetComponent<RectTransform>().anchoredPosition = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), BossGO.transform) + new Vector2(0, 360);
            HuntBossIcon.transform.localEulerAngles = Vector3.zero;
            HuntBossIcon.transform.Find("HuntIcon").localEulerAngles = Vector3.zero;
        }
        else
        {
            // Otherwise the pointer is pinned 200 in from the right edge and from the top or
            // bottom edge on the boss's side, and rotated by 270 minus the unsigned angle between
            // left and the direction to the boss. The inner icon turns by 360 minus that, so its
            // net rotation is 360; a boss straight above or below gives angle 90 and rotation 180.
            Vector3 gbPos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), gb);
            Vector3 huntPos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), HuntBossIcon.transform);

            //点的位置
            HuntBossIcon.GetComponent<RectTransform>().anchoredPosition = new Vector3(Global.ScreenRealSize.x / 2 - 200, gbPos.y < 0 ? -Global.ScreenRealSize.y / 2 + 200 : Global.ScreenRealSize.y / 2 - 200, 0);
            huntPos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), HuntBossIcon.transform);
            float weight = 270 - Vector3.Angle(Vector3.left, gbPos - huntPos);
            HuntBossIcon.transform.localEulerAngles = new Vector3(0, 0, weight);
            HuntBossIcon.transform.Find("HuntIcon").localEulerAngles = new Vector3(0, 0, 360 - weight);
        }

        // The hero pointer follows lastPointGO's island, so Refresh must have set it. Both
        // branches place and rotate it the same way, 300 in from the right edge, with the angle's
        // sign taken from whether the island is below centre; they differ only in hiding the
        // pointer while the island is inside the canvas.
        RectTransform heroGb = lastPointGO.transform.Find("Image").GetComponent<RectTransform>();
        if (Utils_Transform.IsFallInContent(heroGb, Utils_Transform.GetCanvasRectTransform(), Vector2.zero))
        {
            HeroIcon.gameObject.SetActive(false);
            Vector3 gbPos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), heroGb);
            Vector3 huntPos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), HeroIcon.transform);

            //点的位置
            HeroIcon.GetComponent<RectTransform>().anchoredPosition = new Vector3(Global.ScreenRealSize.x / 2 - 300, gbPos.y < 0 ? -Global.ScreenRealSize.y / 2 + 200 : Global.ScreenRealSize.y / 2 - 200, 0);
            float weight = 270 + Vector3.Angle(Vector3.left, gbPos - huntPos) * (gbPos.y < 0 ? 1 : -1);
            HeroIcon.transform.localEulerAngles = new Vector3(0, 0, weight);
            HeroIcon.transform.Find("HuntIcon").localEulerAngles = new Vector3(0, 0, 360 - weight);
        }
        else
        {
            HeroIcon.gameObject.SetActive(true);
            Vector3 gbPos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), heroGb);
            Vector3 huntPos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), HeroIcon.transform);

            //点的位置
            HeroIcon.GetComponent<RectTransform>().anchoredPosition = new Vector3(Global.ScreenRealSize.x / 2 - 300, gbPos.y < 0 ? -Global.ScreenRealSize.y / 2 + 200 : Global.ScreenRealSize.y / 2 - 200, 0);
            float weight = 270 + Vector3.Angle(Vector3.left, gbPos - huntPos) * (gbPos.y < 0 ? 1 : -1);
            HeroIcon.transform.localEulerAngles = new Vector3(0, 0, weight);
            HeroIcon.transform.Find("HuntIcon").localEulerAngles = new Vector3(0, 0, 360 - weight);
        }


    }
    void UpdateBossIconPos()
    {
        OnMapMove(Vector2.zero);
    }

    void MoveToBoss()
    {
        // The boss is the first point of the last layer, the same point as BossGO.
        MoveToIsland(Mode1Control.Layers[Mode1Control.Layers.Count - 1].m_CheckPoints[0]);
    }
    void MoveToHero()
    {
        MoveToIsland(Mode1Control.currentPoint);
    }
    void MoveToIsland(CheckPoint checkPoint, bool canInterrupt = true)
    {
        // Same target as in Refresh, then turned into a normalized scroll value; with content
        // height 2040 and target 750 that is (2040-750)/2040, about 0.63.
        float targetY = Mathf.Clamp((Mode1Control.Layers.Count * height / 2) - checkPoint.pos.y - Global.ScreenRealSize.y / 2 - height / 2 + height/4,
                0,
                Mode1Control.Layers.Count * height + height - Global.ScreenRealSize.y);

        float targetVN = ((ContentRect.sizeDelta.y - targetY) / ContentRect.sizeDelta.y);
        targetVN = Mathf.Clamp01(targetVN);

        // Tweens the ScrollRect over 0.5 s; when canInterrupt is true, a press during the tween
        // kills it and leaves the map where it is.
        var tween = DOTween.To(() => MapScroll.verticalNormalizedPosition,
                               v => MapScroll.verticalNormalizedPosition = v,
                               targetVN, 0.5f);
        tween.OnUpdate(() =>
        {
            if (canInterrupt && InputHelper.MouseDownOrTouchPoint())
            {
                tween.Kill();
            }
        });
    }

    void UnSelectMap()
    {
        // Relighting drops any road highlight, and the flag returns under the view so it no longer
        // follows, or hides with, the island it was on.
        currentSelectPoint = null;
        ShowCanPassRoad(Mode1Control.currentPoint);
        IsLandFlag.gameObject.SetActive(false);
        IsLandFlag.transform.SetParent(transform);
        isSelect = false;
        // In check mode the confirm button was already hidden by Refresh, so only normal mode
        // hides it here.
        if (!isCheck) {
        ConfirmButton.gameObject.SetActive(false);
        }
    }

    void LateUpdate()
    {
        // While a point is selected, any press not over a UI object deselects. A press over UI is
        // raycast against Content's GraphicRaycaster and the shared one, and the selection is kept
        // only if the first hit in the joined list is tagged Map, Card, Relics or ConfirmButton.
        if (isSelect)
        {
            if (InputHelper.MouseDownOrTouchPoint())
            {
                if (InputHelper.isMouseDownOrTouchPointOnGameObject())
                {
                    PointerEventData ped = new PointerEventData(transform.GetComponent<EventSystem>());
                    ped.pressPosition = InputHelper.GetMouseOrTouchPoint();
                    ped.position = InputHelper.GetMouseOrTouchPoint();
                    List<RaycastResult> ConfirmList_1 = new List<RaycastResult>();
                    List<RaycastResult> ConfirmList_2 = new List<RaycastResult>();
                    //获取Map中点击的点
                    Content.GetComponent<GraphicRaycaster>().Raycast(ped, ConfirmList_1);

                    //获取整个面板中点击的点
                    Utils_Transform.GetGraphicRaycaster().Raycast(ped, ConfirmList_2);

                    ConfirmList_1 = Utils_List.ConcatList(ConfirmList_2, ConfirmList_1);
                    //如果没有点击到点和旗帜并且也没有点击到其他的地方
                    if ((ConfirmList_1.Count == 0) || (ConfirmList_1[0].gameObject.tag != "Map" && ConfirmList_1[0].gameObject.tag != "Card" && ConfirmList_1[0].gameObject.tag != "Relics" && ConfirmList_1[0].gameObject.tag != "ConfirmButton"))
                    {
                        UnSelectMap();
                    }
                }
                else
                {
                    UnSelectMap();
                }
            }
        }
    }

    #endregion
}
