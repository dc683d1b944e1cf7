/*
 * Builds and runs a grid map made of UI tiles. bgLayer holds one child cell per grid position,
 * with index = row * map_Col + column, and tile prefabs are created under those cells from JSON.
 * bgTiles maps each cell index to the UiImageCrl objects registered there, and every cell query
 * (barriers, stones, boxes, triggers) reads only that dictionary. At play time, makeNewMap creates
 * the tiles and updateMap registers them, settling boxes and monsters against Explore state. In
 * editing, createMap and recoveryOriginalMap rebuild the grid from an encrypted per-level mapJson
 * resource, and saveOriginalMap writes it back, refusing while isRunning is set or when the level
 * and layer changed since loading. Reward icons and text tips are queued so they animate one after
 * another.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using LitJson;
using UnityEngine.UI;
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

// 关卡信息   类 ，控制地图的显示 第几行 第几例的地图
public class MapInfo : MonoBehaviour
{

    /// <summary>
    /// x is read as the level and y as the layer (both cast to int) when loading, saving and
    /// binding event data.
    /// </summary>
    public Vector2 zhangjie;
    /// <summary>
    /// Cell indices where the player may start; LoadePlayer picks one at random, and they are saved
    /// under "borns" as {bornIndex} objects.
    /// </summary>
    public int[] bornPice;  //出生出口格子的下标
    /// <summary>
    /// The camera that RockMap shakes.
    /// </summary>
    public Camera mapsCamera;
    /// <summary>
    /// Ambient particles; InitMapEffect sizes the shape box and emission rate of this system and of
    /// its first child system from the map size.
    /// </summary>
    public ParticleSystem pS;
    private Transform bgLayer;
    private EXTouchLayer exTouchLayer;
    private Transform gameLayer;
    /// <summary>
    /// Prefab cloned into every new cell by createMap when it is set; when null, the cells stay
    /// empty.
    /// </summary>
    public GameObject currentMapTile;
    /// <summary>
    /// Sets the order in which InstantiateTiles walks the JSON cell entries; stored in saves as 1
    /// or 0.
    /// </summary>
    public bool isUpTODown = true;
    /// <summary>
    /// True from the start of RockMap until its Y tween completes; updateMapPos returns early while
    /// it is set.
    /// </summary>
    private bool isRocking = false;
    [HideInInspector]
    public bool isRunning = false;
    /// <summary>
    /// Grid height in cells. Together with map_Col it sets the map pixel size and the cell count;
    /// for example 9 x 20 gives 180 cells.
    /// </summary>
    public int map_Row = 9;
    public int map_Col = 20;
    /// <summary>
    /// Level and layer captured when a grid is created or loaded; saving compares them with
    /// zhangjie.
    /// </summary>
    private int tempX;
    private int tempY;

    /// <summary>
    /// Key is the sibling index of a cell under bgLayer, and the value lists the tiles registered
    /// there in insertion order. Filled by addTile, reduced by removeTile, and cleared and nulled
    /// in OnDestroy. A cell with no key is treated differently by each query.
    /// </summary>
    public Dictionary<int, List<UiImageCrl>> bgTiles = new Dictionary<int, List<UiImageCrl>>();
    /// <summary>
    /// Entry i of these three lists describes one pending pickup: its sprite, the transform it
    /// starts from, and whether it is a real item. PropEffect consumes the head of all three
    /// together.
    /// </summary>
    private List<Sprite> propList = new List<Sprite>();
    private List<Transform> propOriPosList = new List<Transform>();
    private List<bool> propReatherReal = new List<bool>();
    /// <summary>
    /// Tip objects waiting to animate; tipsMove removes them from the front.
    /// </summary>
    private List<GameObject> tipsItem = new List<GameObject>();


    /// <summary>
    /// Optional JSON blocks that saveOriginalMap stores under level-specific keys when they are
    /// non-null.
    /// </summary>
    public JsonData placeJson;
    public JsonData talkJon;
    public JsonData passiveJson;
    public JsonData taskJson;
    public JsonData AltarJson;
    /// <summary>
    /// Level-wide metadata read from the mapJson file and written back on save.
    /// </summary>
    public string mapSummary;
    public int SumLevel;
    public string mapName;

    /// <summary>
    /// Returns the child found by name in Awake, so it is null before Awake runs.
    /// </summary>
    public  Transform getGameLayer() {
        return gameLayer;
    }

    public Transform getBgLayer() {
        return bgLayer;
    }

    /// <summary>
    /// Property form of the EXTouchLayer component cached in Awake.
    /// </summary>
    public EXTouchLayer getExtouchLayer {
        get {
            return exTouchLayer;
        }
    }

    // Use this for initialization
    public void Awake()
    {
        // The layers are looked up by child name; InitMapEffect then reads the transform as a
        // RectTransform, so this object must have one and pS must be assigned.
        exTouchLayer = GetComponent<EXTouchLayer>();
        bgLayer = transform.Find("bgLayer");
        gameLayer = transform.Find("gameLayer");
        InitMapEffect();
        isRunning = true;
    }

    private void InitMapEffect() {
        ParticleSystem.ShapeModule shape = pS.shape;
        // The box size follows the map's sizeDelta; for example, 1600 x 900 gives a box of 25.6 x
        // 12.6 x 0.
        shape.box = new Vector3(((RectTransform)transform).sizeDelta.x * 0.016f, ((RectTransform)transform).sizeDelta.y * 0.014f , 0);
		ParticleSystem.EmissionModule emission = pS.emission;
		// Emission scales with the grid size; 9 rows and 20 columns give (20 + 9) * 0.5 = 14.5
		// particles per second.
		emission.rateOverTime = (map_Col + map_Row) * 0.5f;
        // The first child particle system gets the same box and rate, so both layers cover the map
        // equally.
        ParticleSystem.ShapeModule shape2 = pS.transform.GetChild(0).GetComponent<ParticleSystem>().shape;
        shape2.box = new Vector3(((RectTransform)transform).sizeDelta.x * 0.016f, ((RectTransform)transform).sizeDelta.y * 0.014f, 0);
		ParticleSystem.EmissionModule emission2 = pS.transform.GetChild(0).GetComponent<ParticleSystem>().emission;
		emission2.rateOverTime = (map_Col + map_Row) * 0.5f;

    }

    /// <summary>
    /// An index of -1 picks a random entry of bornPice (Random.Range with ints excludes the upper
    /// bound). That branch positions through the static playerMzgMove.instance, while the other
    /// uses the component on the new object.
    /// </summary>
    public void LoadePlayer(int index = -1) {
        if (index == -1)
        {
            GameObject player = Instantiate(Resources.Load<GameObject>("player/player"));
            player.transform.SetParent(transform.Find("gameLayer"), false);
            playerMzgMove.instance.setPos(bornPice[UnityEngine.Random.Range(0, bornPice.Length)]);
        }
        else {
            GameObject player = Instantiate(Resources.Load<GameObject>("player/player"));
            player.transform.SetParent(transform.Find("gameLayer"), false);
            player.GetComponent<playerMzgMove>().setPos(index);
        }
    }

    // 角色所在位置空降
    public void playerMoveIn() {
        // Calls moveIn(true) on every tile in the player's current cell, so entry effects fire as
        // for a spawn.
        int localIndex = playerMzgMove.instance.getIndex();
        UnityEngine.Debug.Log(" 角色空降--------");
        triggerIndexGird(localIndex, true);
    }

    // Update is called once per frame
    void Update()
    {
        // Runs only while a player instance exists.
        if (playerMzgMove.instance) {
            updateMapPos();    
        }
    }

    public void updateMapPos() {

        // While a shake is playing, the method returns at once.
        if (isRocking)
        {
            return;
        }

    }

    /// <summary>
    /// Two yoyo tweens move the camera by random integer offsets from -16 to 17. The defaults give
    /// 4 loops of 0.025 s, so 0.1 s in total, and an even loop count returns the camera to its
    /// start. Only the Y tween clears isRocking; both tweens last equally long.
    /// </summary>
    public void RockMap(int time = 4, float rate = 0.025f)
    {
        isRocking = true;
        mapsCamera.transform.DOLocalMoveX(mapsCamera.transform.localPosition.x + UnityEngine.Random.Range(-16, 18), rate).SetLoops(time, LoopType.Yoyo);
        mapsCamera.transform.DOLocalMoveY(mapsCamera.transform.localPosition.y + UnityEngine.Random.Range(-16, 18), rate).SetLoops(time, LoopType.Yoyo).OnComplete(() => { isRocking = false; });
    }

    public void RockObject(Transform tf)
    {
        // Same shake for any transform with offsets from -15 to 14 and 4 loops of 0.05 s. It
        // leaves isRocking untouched.
        tf.DOLocalMoveX(tf.localPosition.x + UnityEngine.Random.Range(-15, 15), 0.05f).SetLoops(4, LoopType.Yoyo);
        tf.DOLocalMoveY(tf.localPosition.y + UnityEngine.Random.Range(-15, 15), 0.05f).SetLoops(4, LoopType.Yoyo);
    }

    // 动态添加瓦片地图 功能用于地图是否被点亮 背景切换电等操作
    public void updateMap() {
        // Visits every cell and registers its tiles (inactive ones included) into bgTiles. The
        // sibling index is the key, the same scheme GetChild(index) uses elsewhere.
        foreach (Transform ctf in bgLayer) {
            UiImageCrl[] uiCss = ctf.GetComponentsInChildren<UiImageCrl>(true);
            if (uiCss != null && uiCss.Length > 0)
            {
                int index = ctf.GetSiblingIndex();
                foreach (UiImageCrl ct in uiCss)
                {
                    if (ct.isBox())
                    { // 在宝箱状态且行走过 箱子空一格
                        // A box Explore reports as already picked is never registered; it is
                        // destroyed unless its LockBoxEvent isCans is set. The cast assumes every
                        // box tile is a LockBoxEvent.
                        if (Explore.Instance.havePickBox(index))
                        {
                            // 判断是否为藏有暗物体的宝箱 
                            if (! ((LockBoxEvent)ct).isCans)
                            {
                                Destroy(ct.gameObject);
                            }
                            continue;
                        }
                        else if (!Explore.Instance.updateBox(index, ct))
                        {
                            if (getUnusedBox(index) == null)
                            {// 还没有空宝箱 默认空宝箱始终存在
                                addUnuserBoxAtIndex(index, ct.flag, ct.isHide, ct.name);
                            }
                            Destroy(ct.gameObject);
                            continue;
                        }
                    }
                    else if (ct.isMon())
                    {
                        // Monsters are updated by Explore first and then registered like any other
                        // tile.
                        Explore.Instance.upateMon(index, ct);
                    }
                    // Every tile that reaches this point is registered once, since addTile skips
                    // duplicates.
                    addTile(index, ct);
                }
            }
        }
    }
    /// <summary>
    /// 此格子是否有阻碍
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public bool isDeadBarrier(int index)
    {
        // A cell blocks if any tile is an active obstacle other than a TaskNPC or MonEvent, or if
        // any tile is inactive. An unregistered cell counts as blocked, and a cell with an empty
        // list does not.
        if (bgTiles.ContainsKey(index))
        {
            List<UiImageCrl> crts = bgTiles[index];
            foreach (UiImageCrl imc in crts)
            {
                if ((imc.isObstacle && imc.gameObject.activeInHierarchy&& !(imc is TaskNPC) && !(imc is MonEvent)) || !imc.gameObject.activeInHierarchy)
                    return true;
            }
            return false;
        }
        return true;
    }


    /// <summary>
    /// 活节点阻碍
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public bool isAliveBarrier(int index)
    {
        // The counterpart of isDeadBarrier: true only for an active obstacle that is a TaskNPC or
        // MonEvent. Unregistered cells are not blocked here.
        if (bgTiles.ContainsKey(index))
        {
            List<UiImageCrl> crts = bgTiles[index];
            foreach (UiImageCrl imc in crts)
            {
                if (imc.isObstacle && imc.gameObject.activeInHierarchy )
                {
                    if (imc is TaskNPC || imc is MonEvent )
                        return true;
                }
            }
            return false;
        }
        return false;
    }


    /// <summary>
    /// 此格子是否有阻碍
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public bool isBarrier(int index)
    {
        // Union of both checks above: any active obstacle or any inactive tile blocks, and
        // unregistered cells block.
        if (bgTiles.ContainsKey(index))
        {
            List<UiImageCrl> crts = bgTiles[index]; 
            foreach (UiImageCrl imc in crts)
            {
                if ((imc.isObstacle && imc.gameObject.activeInHierarchy) || !imc.gameObject.activeInHierarchy)
                    return true;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// 这一格是否可以触发事件
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public bool canTriggerEvent(int index)
    {
        // True when any tile in the cell has stayTrigger; unregistered cells give false.
        if (bgTiles.ContainsKey(index))
        {
            List<UiImageCrl> crts = bgTiles[index];
            foreach (UiImageCrl imc in crts)
            {
                // 与触发门重合节点
                if (imc.stayTrigger)
                    return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// 在某一个方格有障碍节点
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public UiImageCrl getBarrier(int index)
    {
        // Returns the first tile flagged as an obstacle, whether active or not, in registration
        // order.
        if (bgTiles.ContainsKey(index))
        {
            List<UiImageCrl> crts = bgTiles[index];
            foreach (UiImageCrl imc in crts)
            {
                if (imc.isObstacle)
                    return imc;
            }
            return null;
        }
        return null;
    }

    /// <summary>
    /// 在一个格子中寻找到落石节点
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public UiImageCrl getStone(int index)
    {
        // First tile in registration order whose isStoneFall() is true, or null.
        if (bgTiles.ContainsKey(index))
        {
            List<UiImageCrl> crts = bgTiles[index];
            foreach (UiImageCrl imc in crts)
            {
                if (imc.isStoneFall())
                    return imc;
            }
            return null;
        }
        return null;
    }



    /// <summary>
    /// Looks only at registered tiles, so an opened box created since the last registration is not
    /// found.
    /// </summary>
    public UiImageCrl getUnusedBox(int index)
    {
        if (bgTiles.ContainsKey(index))
        {
            List<UiImageCrl> crts = bgTiles[index];
            foreach (UiImageCrl imc in crts)
            {
                if (imc.isUnusedBox())
                    return imc;
            }
            return null;
        }
        return null;
    }

    /// <summary>
    /// 在一个格子中触发朝向为IN的节点
    /// </summary>
    /// <param name="index"></param>
    public void triggerIndexGird(int index, bool isBorn = false)
    {
        // Every registered tile in the cell gets moveIn, with isBorn passed through.
        if (bgTiles.ContainsKey(index))
        {
            List<UiImageCrl> crts = bgTiles[index];
            foreach (UiImageCrl imc in crts)
            {
                imc.moveIn(isBorn);
            }
        }
    }

    /// <summary>
    /// 进入地图的某一格子中触发事件
    /// </summary>
    /// <param name="index"></param>
    public void stayTriggerEvent(int index)
    {
        // Forwards the stay event to every registered tile in the cell, whatever its stayTrigger
        // flag.
        if (bgTiles.ContainsKey(index))
        {
            List<UiImageCrl> crts = bgTiles[index];
            foreach (UiImageCrl imc in crts)
            {
                imc.stayTriggerEvent();
            }
        }
    }


    // 关闭当前地图
    public void closeMap()
    {
        
    }

    private void OnDestroy()
    {
        // Empties each list and then the dictionary; the field is nulled afterwards.
        foreach (KeyValuePair<int, List<UiImageCrl>> item in bgTiles)
        {
            item.Value.Clear();
        }
        bgTiles.Clear();
        bgTiles = null;
    }


    /// <summary>
    /// 寻找能被插入的方块
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public UiImageCrl getCanKillMons(int index)
    {
        // First tile with canKill set, or null when the cell is unregistered or has none.
        if (bgTiles.ContainsKey(index))
        {
            List<UiImageCrl> crts = bgTiles[index];
            foreach (UiImageCrl uic in crts)
            {
                if (uic.canKill) {
                    return uic;
                }
            }
        }
        return null;
    }


    /// <summary>
    /// 查询到毁灭节点
    /// </summary>
    /// <param name="index"></param>
    public UiImageCrl haveDesStone(int index)
    {
        // First tile whose isDesStone() is true, or null.
        if (bgTiles.ContainsKey(index))
        {
            List<UiImageCrl> crts = bgTiles[index];
            foreach (UiImageCrl uic in crts)
            {
                if (uic.isDesStone())
                    return uic;
            }
            return null;
        }
        return null;
    }


    /// <summary>
    /// 这一格是否可以被替换
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public bool isCanChange(int index)
    {
        // An unregistered cell counts as changeable. A registered cell needs at least one
        // canChange tile, so an empty list gives false.
        if (bgTiles.ContainsKey(index))
        {
            List<UiImageCrl> crts = bgTiles[index];
            foreach (UiImageCrl imc in crts)
            {
                if (imc.canChange)
                    return true;
            }
            return false;
        }
        return true;
    }


    /// <summary>
    /// 覆盖地形
    /// </summary>
    /// <param name="index"></param>
    public void changeIndex(int index)
    {
        // Destroys every changeable tile. A new floor is added only when all registered tiles were
        // changeable: with 2 tiles of which 1 is changeable, count is 1, not 2, so no floor is
        // added. An empty list gives 0 == 0 and adds one.
        if (bgTiles.ContainsKey(index))
        {
            List<UiImageCrl> crts = bgTiles[index];
            int count = 0;
            foreach (UiImageCrl imc in crts)
            {
                if (imc.canChange)
                {
                    Destroy(imc.gameObject);
                    count++;
                }
            }
            if (count == crts.Count)
            {
                addTileAtIndex(index);
            }
        }
        else
        {
            // An unregistered cell always gets a floor copied from the player's cell.
            addTileAtIndex(index);
        }
        // The effect and sound play in every case, so index must be a valid child of bgLayer.
        ShowEffect("addTile", bgLayer.GetChild(index) );
        AppGlobal.UM.playAudio(Explore.Instance.dibanAudio, false);
        UnityEngine.Debug.Log("覆蓋地板");
    }

    /// <summary>
    /// 获得当前站立的地格
    /// </summary>
    /// <returns></returns>
    public UiImageCrl getCurrentTile(int index)
    {
        // Returns the first non-obstacle tile whose runtime type name is "maptile" in any letter
        // case.
        if (bgTiles.ContainsKey(index))
        {
            List<UiImageCrl> crts = bgTiles[index];
            UnityEngine.Debug.Log("count=" + crts.Count);
            foreach (UiImageCrl uic in crts)
            {
                if (!uic.isObstacle && uic.GetType().Name.Equals("maptile", StringComparison.OrdinalIgnoreCase))
                {
                    return uic;
                }
            }
        }
        return null;
    }


    private void addTileAtIndex(int index)
    {
        // The floor copied is the one under the player: its GameObject name is used as the prefab
        // path under tile/. If the player's cell has no such floor, nothing is created. The new
        // tile is not registered in bgTiles here.
        int localIndex = playerMzgMove.instance.getIndex();
        UnityEngine.Debug.Log("localIndex=" + localIndex);
        UiImageCrl imc = getCurrentTile(localIndex);
        if (imc != null) {
            string tileName = imc.gameObject.name;
            UnityEngine.Debug.Log("地板名稱" + tileName);
            UiImageCrl tile = Instantiate(Resources.Load<UiImageCrl>("tile/" + tileName));
            tile.transform.SetParent(bgLayer.GetChild(index), false);
            tile.name = tileName;
        }
        UnityEngine.Debug.Log("空地版");
    }

    /// <summary>
    /// 在某一个空箱上覆盖宝箱
    /// </summary>
    /// <param name="index"></param>
    public void addUnuserBoxAtIndex(int index, int flag, bool isHide, string boxType)
    {
        // Any "Open" is stripped and added back, so "Box" and "BoxOpen" both load the prefab
        // tile/BoxOpen. flag and isHide carry over from the closed box, and the new box is not
        // registered.
        string tileName = boxType.Replace("Open", string.Empty);
        UnityEngine.Debug.Log(tileName);
        UiImageCrl box = Instantiate(Resources.Load<UiImageCrl>("tile/" + tileName + "Open"));
        box.flag = flag;
        UnityEngine.Debug.Log("創建空箱" + box.flag);
        box.isHide = isHide;
        box.name = tileName + "Open";
        box.transform.SetParent(bgLayer.GetChild(index), false);
    }

    //读取01格式的地图 读取地图的信息
    public void makeNewMap(JsonData mapJson)
    {
        // Clearing first means registrations from a previous map do not survive. updateMap must
        // run after the tiles exist, because it registers them.
        bgTiles.Clear();
        InstantiateTiles(mapJson);
        updateMap();
    }

    private void InstantiateTiles(JsonData mapJson)
    {
        JsonData json = mapJson;
        // Entries are created in file order or in reverse; this changes only creation order, not
        // the cell each entry targets.
        if (isUpTODown)
        {
            for (int i = 0; i < json.Count; i++)
            {
                InstantiateTile(json[i]);
            }
        }
        else
        {
            for (int i = json.Count - 1; i >= 0; i--)
            {
                InstantiateTile(json[i]);
            }
        }
    }

    /// <summary>
    /// Each entry has the form {index, tiles:[{name, value}]}. Each name is a prefab path under
    /// tile/, its value is passed to decodeJson, and the tile is parented under cell index.
    /// </summary>
    private void InstantiateTile(JsonData d)
    {
        JsonData json = d;
        int index = JHJsonUtils.optionInt(json, "index");
        JsonData jj = json["tiles"];
        for (int j = 0; j < jj.Count; j++)
        {
            Transform tf1 = bgLayer.GetChild(index);
            JsonData jj2 = jj[j];
            string preTileName = JHJsonUtils.optionString(jj2, "name");
            string value = JHJsonUtils.optionString(jj2, "value");
            UiImageCrl uic1 = Instantiate(Resources.Load<UiImageCrl>("tile/" + preTileName));
            uic1.name = preTileName;
            if (uic1 != null)
            {
                uic1.decodeJson(value);
                uic1.transform.SetParent(tf1, false);
            }
            else
            {
                UnityEngine.Debug.Log("nullNamePreTileName=" + preTileName);
            }
            // Each tile gets its own Canvas with override sorting so the draw order follows the
            // tile's layer: a layer of 1005 becomes sortingOrder 5. The GraphicRaycaster keeps UI
            // input working on that nested canvas.
            GraphicRaycaster grc = uic1.GetComponent<GraphicRaycaster>();
            if (grc == null)
            {
                uic1.gameObject.AddComponent<GraphicRaycaster>();
            }
            Canvas canvas = uic1.GetComponent<Canvas>();
            if (canvas == null)
            {
                canvas = uic1.gameObject.AddComponent<Canvas>();
            }
            canvas.overrideSorting = true;
            canvas.sortingOrder = uic1.layer - 1000;

            // turnDir mirrors the tile horizontally. Child Text objects get their X scale negated
            // again, so the two flips cancel and text reads normally.
            if (uic1.turnDir)
            {
                uic1.transform.localScale = new Vector3(-1 * uic1.transform.localScale.x, 1 * uic1.transform.localScale.y, 1 * uic1.transform.localScale.z);
                Text[] ts = uic1.GetComponentsInChildren<Text>();
                for (int n = 0; n < ts.Length; n++)
                {
                    ts[n].transform.localScale = new Vector3(-1 * ts[n].transform.localScale.x, 1 * ts[n].transform.localScale.y, 1 * ts[n].transform.localScale.z);
                }
            }
            uic1 = null;
        }
    }

    /// <summary>
    /// 播放效果
    /// </summary>
    /// <param name="effectName"></param>
    public GameObject ShowEffect(string effectName, Transform tf)
    {
        // Loads effect/<name> and parents it with local values kept, so its offset is relative to
        // tf.
        GameObject effect = Instantiate(Resources.Load<GameObject>("effect/"+effectName));
        effect.transform.SetParent(tf, false);
        return effect;
    }

    /// <summary>
    /// Same as above, but the world position is set after parenting, so tfPosition wins over the
    /// prefab's local offset.
    /// </summary>
    public GameObject ShowEffect(string effectName, Transform tf, Vector3 tfPosition)
    {
        GameObject effect = Instantiate(Resources.Load<GameObject>("effect/" + effectName));
        effect.transform.SetParent(tf, false);
        effect.transform.position = tfPosition;
        return effect ;
    }


    /// <summary>
    /// 显示数字效果
    /// </summary>
    /// <param name="isHp"></param>
    /// <param name="damage"></param>
    public void ShowNum(bool isHp, string damage)
    {
        // The number popup is parented to the player, so it follows the player's position.
        NumChange change = Instantiate(Resources.Load<NumChange>("effect/NumChange"));
        change.transform.SetParent(playerMzgMove.instance.transform, false);
        change.Init(isHp, damage);
    }

    public void ShowTips(string content, Color color, Transform tf)
    {
        NumChange change = Instantiate(Resources.Load<NumChange>("effect/NumChange"));
        change.transform.SetParent(tf, false);
        change.ShowString(content,color);

    }


    /// <summary>
    /// Real items take their icon from JhUtils.getWuPiIcon. Other items load propImage/&lt;sp&gt;
    /// and show a tip using the name from Explore.Instance.localPropsDic. Playback starts only when
    /// this is the only queued item; later items wait for PropEffect(true).
    /// </summary>
    public void ShowGetProp(bool isReal, string sp, Transform tf)
    {
        if (isReal)
        {
            propList.Add(JhUtils.getWuPiIcon(sp, false));
        }
        else
        {
            propList.Add(Resources.Load<Sprite>("propImage/" + sp));
            ShowTips("你獲得了道具<color=#FBFF00FF>" + Explore.Instance.localPropsDic[sp].name + "</color>");
        }
        propOriPosList.Add(tf);
        propReatherReal.Add(isReal);
        if (propList.Count == 1)
        {
            PropEffect();
        }
    }

    /// <summary>
    /// With remove0, the finished head is dropped from all three lists before the next item plays,
    /// and an empty queue ends the chain. Real items animate in place, while others fly toward the
    /// backpack transform's world position.
    /// </summary>
    public void PropEffect(bool remove0 = false)
    {
        if (remove0)
        {
            propList.RemoveAt(0);
            propOriPosList.RemoveAt(0);
            propReatherReal.RemoveAt(0);
        }
        if (propList.Count == 0)
        {
            return;
        }
        AppGlobal.UM.playAudio(Explore.Instance.getPropAudio, false);
        ExploreGetProp getPorEffect =Instantiate(Resources.Load<ExploreGetProp>("effect/GetProp"));
        if (propReatherReal[0])
        {
            getPorEffect.transform.SetParent(propOriPosList[0],false);
            getPorEffect.GetProp(propList[0]);
        }
        else
        {
            getPorEffect.transform.SetParent(propOriPosList[0], false);
            getPorEffect.GetPorpToPosition(propList[0], Explore.Instance.PropCtrl.beiBaoTf.position);
        }
    }

    /// <summary>
    /// Creates the tip under Explore.Instance.tipsPlace with its text set, then queues it. tipsMove
    /// is started when the list holds at most one item after adding.
    /// </summary>
    public void ShowTips(string str)
    {
        GameObject tipGo = Instantiate((Resources.Load("dialog/GetTips")) as GameObject);
        tipGo.transform.SetParent(Explore.Instance.tipsPlace, false);
        tipGo.transform.Find("content").GetComponent<Text>().text = str;
        tipsItem.Add(tipGo);
        if (tipsItem.Count <= 1)
        {
            tipsMove();
        }
    }

    /// <summary>
    /// Once started, this method re-invokes itself every 0.5 s and stops when the list is empty.
    /// Each tip fades in over 0.1 s, waits 1.1 s and fades out over 0.3 s, which matches the 1.5 s
    /// rise to local Y 220 that ends by destroying it.
    /// </summary>
    private void tipsMove()
    {
        if (tipsItem.Count <= 0)
        {
            return;
        }
        Invoke("tipsMove", 0.5f);
        GameObject tipGo = tipsItem[0];
        tipGo.SetActive(true);
        tipsItem.RemoveAt(0);
        CanvasGroup cg = tipGo.GetComponent<CanvasGroup>();
        cg.DOFade(1.0f, 0.1f).OnComplete(() => {
            cg.DOFade(0f, 0.3f).SetDelay(1.1f).SetEase(Ease.InSine);
       });
        tipGo.transform.DOLocalMoveY(220, 1.5f).SetEase(Ease.InSine).OnComplete(() => { Destroy(tipGo); });
    }

    /// <summary>
    /// Removes only a tile that is registered in that cell; other calls do nothing.
    /// </summary>
    public void removeTile(int index, UiImageCrl ct)
    {
        if (bgTiles.ContainsKey(index) && bgTiles[index].Contains(ct))
        {
            bgTiles[index].Remove(ct);
        }
    }
    //检查当前是否已存在地图
    public void addTile(int index, UiImageCrl ct)
    {
        // The first tile for a cell creates its list through Explore.Instance.mapInfo.bgTiles,
        // which is this field only when this component is that mapInfo. Later tiles are appended
        // unless already present.
        if (!bgTiles.ContainsKey(index))
        {
            List<UiImageCrl> crth = new List<UiImageCrl>();
            crth.Add(ct);
            Explore.Instance.mapInfo.bgTiles.Add(index, crth);
        }
        else
        {
            List<UiImageCrl> crts = bgTiles[index];
            if (!crts.Contains(ct))
            {
                crts.Add(ct);
            }
        }
    }

    /// <summary>
    /// Every registered tile whose flag matches is toggled. A visible tile fades its Images to 0
    /// over 0.7 s and is destroyed after 0.7 s. A hidden tile is activated, set to alpha 0, faded
    /// in and marked not hidden. The flag is then reset to 0, so a repeat call with the same value
    /// finds nothing, while a call with 0 matches every tile whose flag is 0.
    /// </summary>
    public void openHideFlag(int flag, bool isForHide = true)
    {
        foreach (KeyValuePair<int, List<UiImageCrl>> item in bgTiles)
        {
            List<UiImageCrl> crts = item.Value;
            foreach (UiImageCrl imc in crts)
            {
                if (imc.flag == flag)
                {
                    if (imc.gameObject.activeSelf)
                    {
                        Image[] imaes = imc.GetComponentsInChildren<Image>();
                        for (int i = 0; i < imaes.Length; i++)
                        {
                            imaes[i].DOFade(0, 0.7f);
                        }
                        Destroy(imc.gameObject, 0.7f);
                    }
                    else
                    {
                        imc.gameObject.SetActive(true);
                        Image[] imaes = imc.GetComponentsInChildren<Image>();
                        for (int i = 0; i < imaes.Length; i++)
                        {
                            imaes[i].color = new Color(1, 1, 1, 0);
                            imaes[i].DOFade(1, 0.7f);
                        }
                        imc.isHide = false;
                    }
                    imc.flag = 0;
                }
            }
        }
        if (isForHide)
        {
            Explore.Instance.EMR.showMessage("你竟然發現了一處隱藏地圖!", null);
        }
    }

    /// <summary>
    /// Rebuilds the empty grid in place and records the current level and layer for the save check.
    /// </summary>
    public void createMap() {
        Transform parent = transform.Find("bgLayer");
        if (parent == null)
        {
            UnityEngine.Debug.Log("找不到bgLayer");
            return;
        }
        tempX = (int)zhangjie.x;
        tempY = (int)zhangjie.y;
        // The map size is columns times Config.width by rows times Config.height.
        float w = map_Col * Config.width;
        float h = map_Row * Config.height;
        ((RectTransform)transform).sizeDelta = new Vector2(w, h);
        Image img = GetComponent<Image>();
        if (img != null)
        {
            img.color = new Color(0, 0, 0, 1);
        }
        // 删除部分
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(parent.GetChild(i).gameObject);
        }
        // 生成部分
        for (int r = 0; r < map_Row; r++)
        {
            for (int c = 0; c < map_Col; c++)
            {
                int index = r * map_Col + c;
                GameObject keong = new GameObject("air" + index);
                keong.transform.SetParent(parent, false);
                RectTransform rt = keong.AddComponent<RectTransform>();
                rt.pivot = new Vector2(0, 1);
                rt.anchorMin = new Vector2(0, 1);
                rt.anchorMax = new Vector2(0, 1);
                rt.anchoredPosition = (Vector2)Config.getPosByIndex(index, map_Row, map_Col);
                rt.sizeDelta = new Vector2(Config.width, Config.height);
                //  生成地格
                if (currentMapTile != null)
                {
                    GameObject tile = Instantiate(currentMapTile, rt);
                    tile.name = currentMapTile.name;
                }
            }
        }
    }

    /// <summary>
    /// Same rebuild as createMap, but zhangjie, map_Row and map_Col are set from the arguments
    /// first, so sizing and the save check use the new values.
    /// </summary>
    public void createMapWithParams(int level, int layer, int row, int col)
    {
        Transform parent = transform.Find("bgLayer");
        if (parent == null)
        {
            UnityEngine.Debug.Log("找不到bgLayer");
            return;
        }
        zhangjie = new Vector2(level, layer);
        map_Row = row;
        map_Col = col;
        tempX = (int)zhangjie.x;
        tempY = (int)zhangjie.y;
        float w = map_Col * Config.width;
        float h = map_Row * Config.height;
        ((RectTransform)transform).sizeDelta = new Vector2(w, h);
        Image img = GetComponent<Image>();
        if (img != null)
        {
            img.color = new Color(0, 0, 0, 1);
        }
        // 删除部分
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(parent.GetChild(i).gameObject);
        }
        // 生成部分
        for (int r = 0; r < map_Row; r++)
        {
            for (int c = 0; c < map_Col; c++)
            {
                int index = r * map_Col + c;
                GameObject keong = new GameObject("air" + index);
                keong.transform.SetParent(parent, false);
                RectTransform rt = keong.AddComponent<RectTransform>();
                rt.pivot = new Vector2(0, 1);
                rt.anchorMin = new Vector2(0, 1);
                rt.anchorMax = new Vector2(0, 1);
                rt.anchoredPosition = (Vector2)Config.getPosByIndex(index, map_Row, map_Col);
                rt.sizeDelta = new Vector2(Config.width, Config.height);
                //  生成地格
                if (currentMapTile != null)
                {
                    GameObject tile = Instantiate(currentMapTile, rt);
                    tile.name = currentMapTile.name;
                }
            }
        }
    }


    // 保存0 1格式快照作为地图
    public void saveOriginalMap(bool toBig5 = false)
    {
        // Serializes the grid into this level's single mapJson file and keeps the other entries
        // already in it. For level 3, layer 2, the target is
        // Assets/Scene/Explore/Demo/Resources/mapInfo/map3/mapJson.json, Resources path
        // mapInfo/map3/mapJson, and the grid goes under key mapData2.
        if (isRunning) {
            UnityEngine.Debug.Log("運行中不能保存！");
            return;
        }
        string filePath = Application.dataPath + "/Scene/Explore/Demo/Resources/mapInfo";
        JsonData json = getCurrentMapData(); 
        if (json == null)
        {
            Debug.LogError("找不到bglayer或者地圖為空!");
            return;
        }
        int level = (int )zhangjie.x;
        int layer = (int)zhangjie.y;
        // Saving is refused when zhangjie changed since the grid was created or loaded, so one
        // layer's cells are not written under another's key.
        if (level != tempX || layer != tempY)
        {
            Debug.LogError("當前打開地圖和保存地圖不一致!");
            return;
        }
        if (!Directory.Exists(filePath + "/map" + level))
        {
            Directory.CreateDirectory(filePath + "/map" + level);
        }
        // Existing content is loaded and merged so other layers keep their mapData. If a file
        // exists but cannot be read back, saving stops instead of replacing it.
        JsonData jsonMapData = getOriginalJsonData();
        if (jsonMapData == null)
        {
            if (File.Exists(filePath + "/map" + level + "/mapJson.json"))
            {
                Debug.LogError("已有mapJson文件無法解析,取消保存!");
                return;
            }
            jsonMapData = new JsonData();
        }

        jsonMapData["mapSummary"] = mapSummary;
        jsonMapData["SumLevel"] = SumLevel;
        jsonMapData["mapData" + layer] = json;
        jsonMapData["mapName"] = mapName;
        //添加地点
        if (placeJson != null)
        {
            jsonMapData["map" + level + "Place"] = placeJson;
        }
        //添加被动事件
        if (passiveJson != null)
        {
            jsonMapData["map" + level] = passiveJson;
        }
        //添加Npc对话
        if (talkJon != null)
        {
            jsonMapData["talk" + level] = talkJon;
        }
        //添加任务
        if (taskJson != null)
        {
            jsonMapData["map" + level + "Task"] = taskJson;
        }
        //添加祭坛
        if (AltarJson != null)
        {
            jsonMapData["map" + level + "Altar"] = AltarJson;
        }
        // The whole merged document is encrypted with JHCodeUtil before writing, and
        // getOriginalJsonData decrypts it with the same key.
        string toSave = jsonMapData.ToJson();
        toSave = JHCodeUtil.Encrypt(toSave, "<map-cipher-key>");//加密给策划看
        string saveFilePath = filePath + "/map" + level + "/mapJson.json";
        File.WriteAllText(saveFilePath, toSave);
        Debug.Log("保存成功!");
        json.Clear();
        json = null;
    }

    public  JsonData getCurrentMapData()
    {
        Transform bgPareant = transform.Find("bgLayer");
        if (bgPareant == null)
        {
            UnityEngine.Debug.Log("找不到bgLayer");
            return null;
        }
        // Each cell with at least one UiImageCrl, inactive ones included, becomes {index,
        // tiles:[{type, name, value}]}. The result adds maprow, mapcol, borns and isUpTODown, the
        // fields recoveryOriginalMap reads back. Loading uses only name and value.
        JsonData jsonMap = new JsonData();
        JsonData mainJson = new JsonData();
        mainJson.SetJsonType(JsonType.Array);
        foreach (Transform item in bgPareant)
        {
            UiImageCrl[] uics = item.GetComponentsInChildren<UiImageCrl>(true);
            if (uics != null &&  uics.Length > 0) // 除空地外，既有地板 刚好又有 事件怪物等 附加属性
            {
                int index = item.GetSiblingIndex();
                JsonData jsonArray = new JsonData();
                jsonArray.SetJsonType(JsonType.Array);
                foreach (UiImageCrl crt1 in uics)
                {
                    JsonData json = new JsonData();
                    json["type"] = crt1.GetType().Name;
                    json["name"] = crt1.gameObject.name;
                    json["value"] = crt1.getDesJson();
                    jsonArray.Add(json);
                }
                JsonData json1 = new JsonData();
                json1["index"] = index;
                json1["tiles"] = jsonArray;
                mainJson.Add(json1);
            }
        }
        // A grid with no tiles at all gives null, which callers treat as nothing to save.
        if (mainJson.Count == 0)
        {
            return null;
        }
        JsonData bornPiceJsonArr = new JsonData();
        bornPiceJsonArr.SetJsonType(JsonType.Array);
        foreach (int temp in bornPice)
        {
            JsonData json = new JsonData();
            json["bornIndex"] = temp; 
            bornPiceJsonArr.Add(json);
        }
        jsonMap["map"] = mainJson;
        jsonMap["maprow"] = map_Row;
        jsonMap["mapcol"] = map_Col;
        jsonMap["borns"] = bornPiceJsonArr;
        jsonMap["isUpTODown"] = isUpTODown ? 1 : 0;
        return jsonMap;
    }

    public JsonData getOriginalJsonData() {

        int level = (int)zhangjie.x;
        int layer = (int)zhangjie.y;
        // Reads the level file through Resources, so it sees the file saveOriginalMap writes only
        // once Unity has imported it.
        TextAsset initMapData = Resources.Load<TextAsset>("mapInfo/map" + level + "/mapJson");
        if (initMapData == null)
        {
            UnityEngine.Debug.Log("找不到章節" + level + "-" + layer + "關卡對應的mapJson文件!");
            return null;
        }
        UnityEngine.Debug.Log(gameObject.name);
        string encodejson = initMapData.text;
        string decodejson = JHCodeUtil.Decrypt(encodejson, "<map-cipher-key>");
        JsonData mjson = null;
        // If parsing throws, mjson stays null. If the log line after a successful parse throws,
        // the parsed data is still returned.
        try
        {
            mjson = JHJsonUtils.getJson(decodejson);
            UnityEngine.Debug.Log("s="+ mjson.ToJson());
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log(e.ToString());
            return mjson;
        }
        return mjson;
    }


    /// <summary>
    /// Creates a tile by prefab name under cell index without registering it in bgTiles.
    /// </summary>
    public UiImageCrl CreatObj(int index , string objName)
    {
        UiImageCrl uis = Instantiate(Resources.Load<UiImageCrl>("tile/" + objName));
        uis.name = objName;
        uis.transform.SetParent(bgLayer.GetChild(index), false);
        return uis;
    }

    // 迫回快照地图
    public void recoveryOriginalMap()
    {
        // bgLayer is looked up again because this can run before Awake, when the cached field is
        // still unset.
        bgLayer = transform.Find("bgLayer");
        if (bgLayer == null)
        {
            UnityEngine.Debug.Log("找不到bgLayer");
            return;
        }
        JsonData mjson = getOriginalJsonData();
        if (mjson == null)
        {
            UnityEngine.Debug.Log("找不到對應的mapJson文件!");
            return;
        }
        tempX = (int)zhangjie.x;
        tempY = (int)zhangjie.y;
        // Only the current layer's block is used, for example mapData2 when zhangjie.y is 2; the
        // level metadata comes from the top level of the file.
        JsonData json = JHJsonUtils.optionJson(mjson, "mapData" + tempY);
        if (json == null)
        {
            UnityEngine.Debug.LogError("找不到對應的mapJson里面對應的mapData" + tempY + "地圖文件!");
            return;
        }
        mapSummary = JHJsonUtils.optionString(mjson, "mapSummary");
        SumLevel = JHJsonUtils.optionInt(mjson, "SumLevel");
        mapName = JHJsonUtils.optionString(mjson, "mapName");
        int row = JHJsonUtils.optionInt(json, "maprow");
        int col = JHJsonUtils.optionInt(json, "mapcol");
        int isUpTODownInt = JHJsonUtils.optionInt(json, "isUpTODown");
        // Rows, columns and born cells must be set before createMap, which sizes and fills the
        // grid from them. The tiles are instantiated but not registered, since updateMap is not
        // called here.
        setRowAndCol(row, col, json["borns"], isUpTODownInt);
        createMap();
        JsonData jjs = json["map"];
        InstantiateTiles(jjs);
    }

    public void setLevelAndLayer(int level, int layer)
    {
        zhangjie = new Vector2(level, layer);
    }

    /// <summary>
    /// Lets a caller mark the open grid as belonging to this level and layer, which the save
    /// methods check.
    /// </summary>
    public void setTempXAndTempY(int level,int layer) {
        tempX = level;
        tempY = layer;
    }

    public void setRowAndCol(int row, int col, JsonData borns, int isUpTODownInt) {
        map_Row = row;
        map_Col = col;
        // bornPice is replaced by an array with one entry per element of borns. isUpTODown becomes
        // true only for the value 1.
        bornPice = new int[borns.Count];
        for (int j = 0; j < borns.Count; j++)
        {
            JsonData oJson = borns[j];
            int bornIndex = JHJsonUtils.optionInt(oJson, "bornIndex");
            bornPice[j] = bornIndex;
        }
        isUpTODown = isUpTODownInt == 1 ? true : false;
    }

    // 迫回快照地图
    public void oldRecoveryOriginalMap()
    {
        bgLayer = transform.Find("bgLayer");
        if (bgLayer == null)
        {
            UnityEngine.Debug.Log("找不到bgLayer");
            return;
        }
        int level = (int)zhangjie.x;
        int layer = (int)zhangjie.y;
        // Loads a per-layer file from mapJson/<level>/<layer>. Its top level is the grid object
        // itself, with no mapData wrapper and no metadata.
        TextAsset textAc1 = Resources.Load<TextAsset>("mapJson/" + level + "/" + layer);
        if (textAc1 == null)
        {
            UnityEngine.Debug.LogError("找不到章節" + level + "-" + layer + "關卡對應的文件!");
            return;
        }
        UnityEngine.Debug.Log(gameObject.name);
        string encodejson = textAc1.text;
        string decodejson = JHCodeUtil.Decrypt(encodejson, "<map-cipher-key>");
        JsonData json1 = JHJsonUtils.getJson(decodejson);
        if (json1 == null)
        {
            return;
        }
        tempX = (int)zhangjie.x;
        tempY = (int)zhangjie.y;
        int row = JHJsonUtils.optionInt(json1, "maprow");
        int col = JHJsonUtils.optionInt(json1, "mapcol");
        JsonData json2 = json1["borns"];
        int isUpTODownInt = JHJsonUtils.optionInt(json1, "isUpTODown");
        setRowAndCol(row, col, json2, isUpTODownInt);
        createMap();
        JsonData jjs = json1["map"];
        InstantiateTiles(jjs);
    }


    // 保存0 1格式快照作为地图
    public void oldSaveOriginalMap()
    {
        if (isRunning)
        {
            UnityEngine.Debug.Log("運行中不能保存！");
            return;
        }
        string filePath = Application.dataPath + "/Scene/Explore/Demo/Resources/mapJson";
        JsonData json = getCurrentMapData();
        if (json == null)
        {
            Debug.LogError("找不到bglayer或者地圖為空!");
            return;
        }
        // The grid is encrypted and released before the level check. It is written to
        // mapJson/<level>/<layer>.json, one file per layer.
        string toSave = json.ToJson();
        toSave = JHCodeUtil.Encrypt(toSave, "<map-cipher-key>");
        json.Clear();
        json = null;
        int level = (int)zhangjie.x;
        int layer = (int)zhangjie.y;
        if (level != tempX || layer != tempY)
        {
            Debug.LogError("當前打開地圖和保存地圖不一致!");
            return;
        }
        if (!Directory.Exists(filePath + "/" + level))
        {
            Directory.CreateDirectory(filePath + "/" + level);
        }
        string saveFilePath = filePath + "/" + level + "/" + layer + ".json";
        File.WriteAllText(saveFilePath, toSave);
        Debug.Log("保存成功!");
    }

    public void bindEventData(Dictionary<int, Dictionary<int, string>> dic)
    {
        // dic is keyed by layer and then by cell index. Only the current layer's entries are
        // applied; for example, dic[2][41] goes to cell 41 when zhangjie.y is 2.
        int layer = (int)zhangjie.y;
        Transform bgPareant = transform.Find("bgLayer");
        if (bgPareant == null)
        {
            UnityEngine.Debug.Log("找不到bgLayer");
            return;
        }
        foreach (Transform item in bgPareant)
        {
            UiImageCrl[] uics = item.GetComponentsInChildren<UiImageCrl>(true);
            if (uics != null && uics.Length > 0) // 除空地外，既有地板 刚好又有 事件怪物等 附加属性
            {
                int index = item.GetSiblingIndex();
                // 取到里面的最后一个 
                UiImageCrl uic = uics[uics.Length - 1];
                if (dic.ContainsKey(layer))
                {
                    Dictionary<int, string> dd1 = dic[layer];
                    if (dd1.ContainsKey(index))
                    {
                        uic.passiveMapJson = dd1[index];
                    }
                }
            }
        }
    }

    /// <summary>
    /// For the last tile of each cell, an altar or agency id string is turned into an int key by
    /// playerMzgInfo.getValueByStr, and the matching entry of dic is assigned.
    /// </summary>
    public void bindAltarData(Dictionary<int, string> dic)
    {
        Transform bgPareant = getBgLayer();
        if (bgPareant == null)
        {
            UnityEngine.Debug.Log("找不到bgLayer");
            return;
        }
        foreach (Transform item in bgPareant)
        {
            UiImageCrl[] uics = item.GetComponentsInChildren<UiImageCrl>(true);
            if (uics != null && uics.Length > 0) // 除空地外，既有地板 刚好又有 事件怪物等 附加属性
            {
                UiImageCrl uic = uics[uics.Length - 1];
                if (uic.isAltar())
                {
                    AltarEvent ae = ((AltarEvent)uic);
                    int pintShpv1 = playerMzgInfo.getValueByStr(ae._alterId);
                    if (dic.ContainsKey(pintShpv1))
                    {
                        ae.AltarJstr = dic[pintShpv1];
                    }
                }
                else if (uic.isAgencyFall())
                {
                    AgencyEvent ae= ((AgencyEvent)uic);
                    int pintShpv1 = playerMzgInfo.getValueByStr(ae.agencyId);
                    if (dic.ContainsKey(pintShpv1))
                    {
                        ae.AgencyJstr = dic[pintShpv1];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Static form of getOriginalJsonData that takes the level directly and needs no instance or
    /// layer.
    /// </summary>
    public static JsonData getOriginalJsonDataByLevel(int mapLevel)
    {
        TextAsset initMapData = Resources.Load<TextAsset>("mapInfo/map" + mapLevel + "/mapJson");
        if (initMapData == null)
        {
            UnityEngine.Debug.Log("找不到章節" + mapLevel + "關卡對應的mapJson文件!");
            return null;
        }
        string encodejson = initMapData.text;
        string decodejson = JHCodeUtil.Decrypt(encodejson, "<map-cipher-key>");
        JsonData mjson = null;
        try
        {
            mjson = JHJsonUtils.getJson(decodejson);
            UnityEngine.Debug.Log("s=" + mjson.ToJson());
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log(e.ToString());
            return mjson;
        }
        return mjson;
    }

    /// <summary>
    /// Looks up placeDics[layer][t.index] on Maps.instance and assigns it to one tile; it does
    /// nothing when Maps.instance is null.
    /// </summary>
    public void bindCtrlPlaceData(UiImageCrl t)
    {
        UnityEngine.Debug.Log("bindCtrlPlaceData");
        if (Maps.instance == null)
        {
            return;
        }
        int layer = (int)zhangjie.y;
        int index = t.index;
        UnityEngine.Debug.Log("layer="+ layer + "index="+ index);
        if (Maps.instance.placeDics.ContainsKey(layer))
        {
            Dictionary<int, string> ddd1 = Maps.instance.placeDics[layer];
            UnityEngine.Debug.Log("動態添加信息成功");
            if (ddd1.ContainsKey(index))
            {
                t.passiveMapJson = ddd1[index];
                UnityEngine.Debug.Log("passiveMapJson="+ t.passiveMapJson);
            }
        }
    }

    /// <summary>
    /// Single-tile form of bindAltarData that reads Maps.instance.altarDics; setting dic to null
    /// only clears the local variable.
    /// </summary>
    public void bindAltarData(UiImageCrl uiImgCrl)
    { // 祭坛的绑定
        if (Maps.instance == null)
        {
            return;
        }
        int index = uiImgCrl.index;
        Dictionary<int, string> dic = Maps.instance.altarDics;
        if (uiImgCrl.isAltar())
        {
            AltarEvent ae = ((AltarEvent)uiImgCrl);
            int pintShpv1 = playerMzgInfo.getValueByStr(ae._alterId);
            if (dic.ContainsKey(pintShpv1))
            {
                ae.AltarJstr = dic[pintShpv1];
            }
        }
        else if (uiImgCrl.isAgencyFall())
        {
            AgencyEvent ae = ((AgencyEvent)uiImgCrl);
            int pintShpv1 = playerMzgInfo.getValueByStr(ae.agencyId);
            if (dic.ContainsKey(pintShpv1))
            {
                ae.AgencyJstr = dic[pintShpv1];
            }
        }
        dic = null;
    }
}
