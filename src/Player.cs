/*
 * Drives the player character. A left click either starts an interaction with a tagged object the
 * player is touching or sets a walk target, and each frame the character moves toward that target
 * while hunger, then life, drains. Trigger callbacks keep onTriggerList, the names of interactive
 * objects currently overlapped, and the click handler checks it so an interaction fires only on
 * contact. The held item id picks one of two PlayerItemState objects that handle clicks on the
 * player's own item. StopTime and StartTime pause and resume the drain around popups, and Sleep,
 * Save and LoadSaveData carry stats and quest progress between days.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Maps a quest id to its NPC ids, each flagged true once that NPC's dialogue for the quest has
    /// happened. Quests with dialogue entries are kept here instead of in questList.
    /// </summary>
    private Dictionary<string, Dictionary<string, bool>> dialogueQuestDic;
    private List<string> questList;
    /// <summary>
    /// Completed quest ids. QuestClear moves ids here from questList or dialogueQuestDic, and
    /// acceptQuest refuses any id found here.
    /// </summary>
    private List<string> clearQuestList;
    /// <summary>
    /// Snapshot written by Save and read by LoadSaveData. Max values and move speed are not stored
    /// because GameStart recomputes them from system data and upgrades.
    /// </summary>
    [System.Serializable]
    public class SaveData
    {
        public float hungry;
        public float life;
        public string itemId;
        public Dictionary<string, Dictionary<string, bool>> dialogueQuestDic;
        public List<string> questList;
        public List<string> clearQuestList;
    }
    private SpriteRenderer spriteRenderer;
    private Animator animator;
    /// <summary>
    /// Set on every trigger enter and cleared on every trigger exit. While true, a click on a wall
    /// tile is ignored instead of becoming a walk target.
    /// </summary>
    private bool isBlocking;
    /// <summary>
    /// False during the invulnerable window after a car hit. StopCollisionCarAni sets it back to
    /// true once noCarCollisionTime has passed.
    /// </summary>
    private bool isPossibleCollisionCar;
    /// <summary>
    /// Holds GameObject names rather than references, so objects that share a name share one entry.
    /// </summary>
    private List<string> onTriggerList = new List<string>();
    float moveSpeed;
    /// <summary>
    /// Walk destination in world space. Setting it to the current position, as
    /// TargetPositionToCurrentPosition does, is how every stop in this class works.
    /// </summary>
    Vector3 targetPosition;
    public ItemToolTip itemToolTip;
    float hungry;
    float life;
    float maxHungry;
    float maxLife;
    /// <summary>
    /// Per-second drain rates, chosen by SetActiveRainyDay.
    /// </summary>
    float decHungry;
    float decLife;
    /// <summary>
    /// Null means the hand is empty. Item and supplier clicks are refused while it holds a value.
    /// </summary>
    string itemId;
    private float underAttackUIShowTime;
    private float noCarCollisionTime;
    const string IS_TOP = "isTop";
    const string IS_WALK = "isWalk";
    const string TAG_WALL_TILE = "WallTile";
    const string TAG_SAVE_POINT = "SavePoint";
    const string TAG_NPC = "Npc";
    const string TAG_ITEM_SUPPLIER = "ItemSupplier";
    const string TAG_ITEM = "Item";
    const string TAG_SPECIAL_ITEM = "SpecialItem";
    const string TAG_ALPHA_OBJECT = "AlphaObject";
    const string TAG_PLAYER_ITEM = "PlayerItem";
    const string TAG_CAR = "Car";
    const string TAG_SAVE_POINT_UPGRADE_NPC = "SavePointUpgradeNpc";
    const string TAG_INTERACTION_ICON = "InteractionIcon";
    const string TAG_PLAYER = "Player";

    const string STATE_PLAYER_AWAKE = "player_awake";
    const string STATE_PLAYER_SLEEP = "player_sleep";
    const string STATE_PLAYER_GET_ITEM = "player_get_item";
    const string STATE_PLAYER_LEFT_BOTTOM = "player_left_bottom_idle";

    /// <summary>
    /// Gates DecTime. StartTime sets it, and StopTime or death clears it.
    /// </summary>
    private bool isDecTime;
    public float Life {
        get { return life; }
    }
    PlayerItemNormalState playerItemNormalState = new PlayerItemNormalState();
    PlayerItemSpecialState playerItemSpecialState = new PlayerItemSpecialState();

    /// <summary>
    /// Assigned only in SetItemId when a non-null id is set. Clearing the item leaves the previous
    /// state in place.
    /// </summary>
    PlayerItemState playerItemState;
    /// <summary>
    /// Compared against a squared distance, so 0.1 means arrival within about 0.316 units.
    /// </summary>
    public float targetDistance = 0.1f;
    /// <summary>
    /// Init stores the tooltip's starting world y here. Every LateUpdate then places the tooltip at
    /// the player's y plus this value, so it floats at a fixed height above the player.
    /// </summary>
    private float itemToolTipY;
    public CapsuleCollider2D capsuleCollider2D;
    public bool IsBlocking {
        set {
            isBlocking = value;
        }
    }
    void Awake()
    {
        Init();
    }
    void UpdateItemToolTipPosition() {
        itemToolTip.transform.position = new Vector2(transform.position.x, (transform.position.y + itemToolTipY));
    }
    public GameObject targetObject;
    private float injuryLife;
    /// <summary>
    /// Caches the state last sent to GameCamera, so SetActiveInjuryMask is called only when life
    /// crosses injuryLife.
    /// </summary>
    private bool isActiveInjruyMask;
    int pointerId;
    /// <summary>
    /// Each frame, first handles a new click, then steps toward targetPosition and applies the
    /// drain. Interaction cases return before the walk target is set, while a case that breaks
    /// falls through and walks toward the clicked object.
    /// </summary>
    void Update()
    {

        if (Input.GetMouseButtonDown(0)) {
            // A click that lands on a UI element is left to the UI and neither moves the player
            // nor interacts.
            if (EventSystem.current.IsPointerOverGameObject(pointerId)) {
                return;
            }
            // A zero-length ray works as a point query, returning a collider under the clicked
            // world position if there is one.
            var hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

            if (hit.collider != null)
            {
                switch (hit.collider.tag) {
                    case TAG_PLAYER: return;
                    // A wall tile stops the click while isBlocking is true. Otherwise the player
                    // walks toward the clicked point as usual.
                    case TAG_WALL_TILE: {
                            if (isBlocking) return;
                            break;
                        }
                    // Only when the player overlaps the save point: both clocks stop and the save
                    // popup opens. One callback restarts both clocks and the other calls
                    // WorldManager.Sleep(false). Without contact, the player walks toward it.
                    case TAG_SAVE_POINT: {
                            if (onTriggerList.Contains(hit.collider.name)) {
                                StopTime();
                                WorldManager.instance.StopTime();
                                CanvasManager.instance.popUpUI.gameObject.SetActive(true);
                                CanvasManager.instance.popUpUI.Init(LocalizationManager.instance.GetLocalizedValue("POP_UP_SAVE_CONTENTS"), LocalizationManager.instance.GetLocalizedValue("POP_UP_OK"), 
                                    new UnityAction(() => {
                                        StartTime();
                                        WorldManager.instance.StartTime();    
                                    }), 
                                    new UnityAction(() => {
                                        WorldManager.instance.Sleep(false);
                                    }));
                                return;
                            }
                            break;
                        }
                    case TAG_ITEM_SUPPLIER: {
                            // This check comes before the contact test, so with an item in hand a
                            // click on a supplier does nothing at all, not even walking.
                            if (itemId != null) {
                                return;
                            }
                            if (onTriggerList.Contains(hit.collider.name)) {
                                OnHitItemSpplier(hit.collider.GetComponent<ItemSupplier>());
                                return;
                            }
                            break;
                        }
                    // Needs no contact. Both clocks stop and movement halts, and the current
                    // state's ItemClick receives a callback that restarts the clocks when the
                    // popup closes.
                    case TAG_PLAYER_ITEM: {
                            WorldManager.instance.StopTime();
                            StopTime();
                            TargetPositionToCurrentPosition();
                            playerItemState.ItemClick(this, new UnityAction(() => {
                                WorldManager.instance.StartTime();
                                StartTime();
                            }));
                        
                            return;
                        }
                    // Only the world clock stops here. The player's own drain keeps running while
                    // Npc.Collision takes over.
                    case TAG_NPC: {
                            if (onTriggerList.Contains(hit.collider.name)) {
                                IdleAnimator();
                                WorldManager.instance.StopTime();
                                hit.collider.GetComponent<Npc>().Collision();
                                return;
                            }
                            break;
                        }
                    case TAG_SAVE_POINT_UPGRADE_NPC: {
                            if (onTriggerList.Contains(hit.collider.name)) {
                                WorldManager.instance.StopTime();
                                StopTime();
                                SavePointUpgradeManager.instance.CollisionSavePointUpgardeNpc();
                                return;
                            }
                            break;

                        }
                    case TAG_ITEM: {
                            if (onTriggerList.Contains(hit.collider.name)) {
                                if (itemId != null) {
                                    return;
                                }
                                OnCollisionItem(hit.collider.GetComponent<Item>());
                                return;
                            }
                            break;
                        }
                    case TAG_SPECIAL_ITEM: {
                            if (onTriggerList.Contains(hit.collider.name)) {
                                if (itemId != null) {
                                    return;
                                }
                                OnCollisionSpecialItem(hit.collider.GetComponent<SpecialItem>());
                                return;
                            }
                            break;
                        }
                }
              
            }

            // Reached when nothing was hit or a case broke out: the click becomes a walk
            // destination.
            targetPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Keeps the player's own z, so MoveTowards never moves in depth.
            targetPosition.z = transform.position.z;
            targetObject.transform.position = new Vector2(targetPosition.x, targetPosition.y);
            targetObject.SetActive(true);
            // The walk animation depends on which quarter of the screen was clicked, measured from
            // the screen centre rather than from the player. For example, on a 1920x1080 screen a
            // click at (1500, 300) picks right-bottom.
            if (Screen.width / 2 < Input.mousePosition.x) {
                if (Screen.height / 2 < Input.mousePosition.y) {
                    //우상
                    WalkRightTopAni();
                } else {
                    //우하
                    WalkRightBottomAni();
                }
            } else {
                if (Screen.height / 2 < Input.mousePosition.y) {
                    //좌상
                    WalkLeftTopAni();
                } else {
                    //좌하
                    WalkLeftBottomAni();
                }
            }
        }
        // The cast to Vector2 drops z before the arrival test.
        var distanceVec = (Vector2)(transform.position - targetPosition);
        if (distanceVec.sqrMagnitude < targetDistance) {
            IdleAnimator();
            targetObject.SetActive(false);
        } else {
            // Moves at most moveSpeed × deltaTime per frame. For example, speed 3 at 60 fps gives
            // 0.05 units per frame.
            transform.position = Vector3.MoveTowards(transform.position, targetPosition, moveSpeed * Time.deltaTime);

        }
        DecTime();
        UpdateInjuryMask();

    }
    /// <summary>
    /// Runs after every Update has moved the player, so the tooltip follows the final position for
    /// the frame.
    /// </summary>
    private void LateUpdate() {
        UpdateItemToolTipPosition();
    }
    private void UpdateInjuryMask() {
        if (life < injuryLife) {
            if (isActiveInjruyMask) {
                return;
            }
            GameCamera.instance.SetActiveInjuryMask(true);
            isActiveInjruyMask = true;

        } else {
            if (!isActiveInjruyMask) {
                return;
            }
            isActiveInjruyMask = false;
            GameCamera.instance.SetActiveInjuryMask(false);
        }

    }
    /// <summary>
    /// Reads base stats from system data, detaches the walk marker and the tooltip so they stay in
    /// world space, and leaves the component disabled until gameplay starts.
    /// </summary>
    void Init()
    {
       pointerId = 0;
       targetObject.transform.parent = null;
        spriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
        var system = GameData.instance.GetSystem();
        moveSpeed = system.playerMoveSpeed;
        maxHungry = system.playerMaxHungry;
        maxLife = system.playerMaxLife;
        underAttackUIShowTime = system.playerUnderAttackUIShowTime;
        noCarCollisionTime = system.playerCarNoCollisionTime;
        itemToolTipY = itemToolTip.transform.position.y;
        itemToolTip.transform.parent = null;
        // Uses the base max life; GameStart recomputes it once upgrades have raised maxLife.
        injuryLife = maxLife / 3.0f;
        isActiveInjruyMask = false;
        // Keeps Update, and with it input, movement and drain, off until something enables the
        // component.
        this.enabled = false;


    }

    /// <summary>
    /// Clears any stale destination, so re-enabling does not resume an old walk.
    /// </summary>
    private void OnEnable() {
        TargetPositionToCurrentPosition();
    }
    /// <summary>
    /// The two right-facing variants reuse the left-facing frames mirrored with flipX.
    /// </summary>
    void WalkRightTopAni()
    {
        animator.SetBool(IS_TOP, true);
        animator.SetBool(IS_WALK, true);
        spriteRenderer.flipX = true;
    }
    void WalkRightBottomAni()
    {
        animator.SetBool(IS_TOP, false);
        animator.SetBool(IS_WALK, true);
        spriteRenderer.flipX = true;
    }
    void WalkLeftTopAni()
    {
        animator.SetBool(IS_TOP, true);
        animator.SetBool(IS_WALK, true);
        spriteRenderer.flipX = false;
    }
    void WalkLeftBottomAni()
    {
        animator.SetBool(IS_TOP, false);
        animator.SetBool(IS_WALK, true);
        spriteRenderer.flipX = false;
    }

    void IdleAnimator()
    {
        animator.SetBool(IS_WALK, false);
    }
    /// <summary>
    /// Records interactive objects by name, applies car damage, starts a Util.FadeTo coroutine on
    /// AlphaObject sprites, and shows interaction icons.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        isBlocking = true;
        var tag = collision.tag;
        switch (tag) {
            case TAG_SAVE_POINT:
            case TAG_SPECIAL_ITEM:
            case TAG_ITEM:
            case TAG_NPC:
            case TAG_ITEM_SUPPLIER:
            case TAG_SAVE_POINT_UPGRADE_NPC: {
                    // Skips names already recorded, so the list stays free of duplicates.
                    if (onTriggerList.Contains(collision.name)) {
                        return;
                    }
                    onTriggerList.Add(collision.name);
                    break;
                }
            case TAG_CAR: {
                    OnCollisionCar();
                    break;
                }
            case TAG_ALPHA_OBJECT: {
                    StartCoroutine(Util.FadeTo(0.5f, 0.5f, collision.GetComponent<SpriteRenderer>()));
                    break;
                }
            case TAG_INTERACTION_ICON: {
                    OnCollisionInteractionIcon(collision.GetComponent<InteractionIcon>());
                    break;
                }
        }
    }
    /// <summary>
    /// A solid collision with an obstacle or an interactive object cancels the walk, so the player
    /// does not keep pushing into it.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision) {
        var tag = collision.transform.tag;
        switch (tag) {
            case TAG_SAVE_POINT:
            case TAG_SPECIAL_ITEM:
            case TAG_ITEM:
            case TAG_NPC:
            case TAG_ITEM_SUPPLIER:
            case TAG_SAVE_POINT_UPGRADE_NPC: {
                    TargetPositionToCurrentPosition();
                    break;
                }
            case TAG_WALL_TILE: {
                    TargetPositionToCurrentPosition();
                    break;
                }

        }
    }
    /// <summary>
    /// Forgets the object's name and undoes the enter effects for alpha objects and interaction
    /// icons.
    /// </summary>
    void OnTriggerExit2D(Collider2D collision) {
        isBlocking = false;

        if (onTriggerList.Contains(collision.name)) {
            onTriggerList.Remove(collision.name);
        }
        var tag = collision.tag;
        switch (tag) {
            case TAG_ALPHA_OBJECT: {
                    StartCoroutine(Util.FadeTo(1.0f, 0.5f, collision.GetComponent<SpriteRenderer>()));
                    break;
                }
            case TAG_INTERACTION_ICON: {
                    collision.GetComponent<InteractionIcon>().Hide();
                    break;
                }
        }

    }

    /// <summary>
    /// Stops walking and takes the item's id into the hand. The Item object itself is not touched
    /// here.
    /// </summary>
    void OnCollisionItem(Item item) {
        TargetPositionToCurrentPosition();
        this.SetItemId(item.GetId());
       
    }
    
    void OnCollisionSpecialItem(SpecialItem specialItem) {
        TargetPositionToCurrentPosition();
        this.SetItemId(specialItem.GetId());

    }
    /// <summary>
    /// SupplyItem may return null, in which case the hand stays empty.
    /// </summary>
    private void OnHitItemSpplier(ItemSupplier itemSupplier) {
        var getItemId = itemSupplier.SupplyItem();
        if (getItemId != null) {
            SetItemId(getItemId);
        }
    }
    public string carCollisionSoundFileName;
    /// <summary>
    /// Ignored during invulnerability. Otherwise it plays the hit sound and vibration, stops
    /// movement, applies the configured damage, shows the under-attack UI and starts blinking. Two
    /// Invokes then end the UI animation and the invulnerability.
    /// </summary>
    public void OnCollisionCar()
	{
        if (!isPossibleCollisionCar) { return; }
        SoundManager.instance.PlaySingle(GameData.instance.AudioClipFileDic[carCollisionSoundFileName]);
        Util.Vibe();
        isPossibleCollisionCar = false;
        TargetPositionToCurrentPosition();
        DecLife(GameData.instance.GetSystem().playerCarCollisionDmagae);
        
        CanvasManager.instance.underAttackUI.gameObject.SetActive(true);
        CanvasManager.instance.underAttackUI.PlayUnderAttackAni();
        // Started by name so StopCollisionCarAni can stop it with StopCoroutine(string). The
        // Invoke strings must match method names exactly, so renaming either method silently stops
        // the call.
        StartCoroutine("OnCollisionCarAni");
        Invoke("unActiveUnderAttackUI", underAttackUIShowTime);
        Invoke("StopCollisionCarAni", noCarCollisionTime);
    }

    /// <summary>
    /// Toggles sprite alpha every 0.2 seconds with realtime waits, so the blinking continues even
    /// when timeScale is 0. It loops until stopped by name.
    /// </summary>
    IEnumerator OnCollisionCarAni() {
        while (true) {
            spriteRenderer.color = new Color(1, 1, 1, 0);
            yield return new WaitForSecondsRealtime(0.2f);

            spriteRenderer.color = new Color(1, 1, 1, 1);
            yield return new WaitForSecondsRealtime(0.2f);

        }


    }

    void OnCollisionInteractionIcon(InteractionIcon interactionIcon) {
        interactionIcon.Show();
    }
    /// <summary>
    /// Restores full opacity, because the coroutine may be stopped while the sprite is transparent.
    /// </summary>
    void StopCollisionCarAni() {
        spriteRenderer.color = new Color(1, 1, 1, 1);
        isPossibleCollisionCar = true;
        StopCoroutine("OnCollisionCarAni");
    }
    public void unActiveUnderAttackUI() {
        CanvasManager.instance.underAttackUI.PlayUnderAttackIdleAni();

        
    }
    /// <summary>
    /// Hunger drains first, and life drains only once hunger is below 1. For example, with
    /// decHungry 2 and hungry 10, life starts dropping after 4.5 seconds. When life reaches 0, the
    /// flag is cleared before Ending so Ending runs once.
    /// </summary>
    void DecTime() {
        if (isDecTime) {
            if (life <= 0)  {
                if (life < 1) {
                    life = 0.0f;
                }
                isDecTime = false;
                //dead
                WorldManager.instance.Ending();
            } else {
                hungry -= decHungry * Time.deltaTime;
                if (hungry < 1) {  
                    //데미지
                    hungry = 0;
                    life -= decLife * Time.deltaTime;
                    // Life below 1 counts as 0, so the next frame takes the death branch.
                    if (life < 1) {
                        life = 0;
                    }
                    CanvasManager.instance.gameUI.UpdateLifeSlider(life, maxLife);
                }
                CanvasManager.instance.gameUI.UpdateHungrySlider(hungry, maxHungry);

            }
        }

    }
    /// <summary>
    /// Leaves the component disabled, so no input or drain runs during the animation.
    /// </summary>
    public void PlayAwakeAni() {
       
        animator.Play(STATE_PLAYER_AWAKE);
        this.enabled = false;
    }
    /// <summary>
    /// Puts the player in the left-bottom idle pose and re-enables Update.
    /// </summary>
    void StopAwakeAni() {
        animator.Play(STATE_PLAYER_LEFT_BOTTOM);
        IdleAnimator();
        this.enabled = true;
    }

    public void PlaySleepAni()
    {
		animator.Play(STATE_PLAYER_SLEEP);
        this.enabled = false;

    }

    public void PlayerGetItemAni()
    {
        animator.Play(STATE_PLAYER_GET_ITEM);
    }
    public string GetItemId() {
        return itemId;
    }

    public void StartTime()
	{
        isDecTime = true;
	}
    /// <summary>
    /// Also cancels any walk in progress.
    /// </summary>
    public void StopTime()
	{
        TargetPositionToCurrentPosition();
        isDecTime = false;
    }
    public void SetActiveRainyDay(bool active) {
        var system = GameData.instance.GetSystem();
        if (active) {
            decHungry = system.playerRainDecHungry;
            decLife = system.playerRainDecLife;
        } else {
            decHungry = system.playerDecHungry;
            decLife = system.playerDecLife;
        }
    }
    /// <summary>
    /// Order matters here. Maxima are rebuilt from system data plus save-point upgrades, and life
    /// and hunger are refilled only on day 1. Other days keep the values from LoadSaveData or
    /// Sleep. The method ends in PlayAwakeAni, which leaves the component disabled.
    /// </summary>
    public void GameStart(Vector2 startPosition, bool isActiveRain) {
        // Trigger names from the previous position are dropped, because the player is teleported
        // to startPosition.
        onTriggerList = new List<string>();
        isActiveInjruyMask = false;
        GameCamera.instance.SetActiveInjuryMask(false);
        gameObject.SetActive(true);
        transform.position = startPosition;
        SetActiveRainyDay(isActiveRain);
        isPossibleCollisionCar = true;
        var system = GameData.instance.GetSystem();
        var savePointUpgradeAbility = SavePointUpgradeManager.instance.GetSavePointUpgradeAbility();
        moveSpeed = system.playerMoveSpeed + savePointUpgradeAbility.speed;
        maxLife = system.playerMaxLife + savePointUpgradeAbility.life;
        injuryLife = maxLife / 3.0f;
        maxHungry = system.playerMaxHungry + savePointUpgradeAbility.hungry;
        if(WorldManager.instance.Day == 1) {
            life = maxLife;
            hungry = maxHungry;
        }
        CanvasManager.instance.gameUI.UpdateLifeSlider(life, maxLife);
        CanvasManager.instance.gameUI.UpdateHungrySlider(hungry, maxHungry);
        targetObject.SetActive(false);
        UpdateItemToolTipPosition();
        StartTime();
        PlayAwakeAni();
    }
    /// <summary>
    /// Null hides the tooltip. A non-null id uses the normal state if it is a key in ItemDic and
    /// the special state otherwise, so any non-null id must be a key of ItemDic or SpecialItemDic
    /// or the sprite lookup throws.
    /// </summary>
    public void SetItemId(string itemId) {
        this.itemId = itemId;
        if (itemId != null) {
            itemToolTip.gameObject.SetActive(true);

            if (GameData.instance.ItemDic.ContainsKey(itemId)) {
                playerItemState = playerItemNormalState;
                itemToolTip.SetItemSprite(GameData.instance.SpriteFileDic[GameData.instance.ItemDic[itemId].spriteFileName]);
               
            } else {
                playerItemState = playerItemSpecialState;
                itemToolTip.SetItemSprite(GameData.instance.SpriteFileDic[GameData.instance.SpecialItemDic[itemId].spriteFileName]);

            }
        } else {
            itemToolTip.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Requires a held id that is a key in ItemDic. Each stat is clamped to its max, for example
    /// life 80 with max 100 plus item life 30 gives 100. The hand is then emptied and the sliders
    /// refreshed.
    /// </summary>
    public void UseItem() {
        var item = GameData.instance.ItemDic[itemId];
        life += item.life;
        hungry += item.hungry;
        if (life >= maxLife) {
            life = maxLife;
        }
        if (hungry >= maxHungry) {
            hungry = maxHungry;
        }
        SetItemId(null);
        CanvasManager.instance.gameUI.UpdateLifeSlider(life, maxLife);
        CanvasManager.instance.gameUI.UpdateHungrySlider(hungry, maxHungry);
    }
    /// <summary>
    /// Only forwards to WorldManager. The held itemId is left unchanged.
    /// </summary>
    public void SetSpecialItem(string itemId)
	{
        WorldManager.instance.DisappearSpecialItem(itemId);
	}
    /// <summary>
    /// Stops the drain and, unless the night ran out, restores a percentage of each max plus a flat
    /// upgrade bonus. For example, max 100 with 0.3 and bonus 5 restores 35. The result is saved
    /// and the component disabled.
    /// </summary>
    public void Sleep(bool isNightOver)
	{
        var system = GameData.instance.GetSystem();
        StopTime();
        if (!isNightOver) {
            var savePointUpgradeAbility = SavePointUpgradeManager.instance.GetSavePointUpgradeAbility();
            life += maxLife * system.playerSleepRecoveryLifePercent + savePointUpgradeAbility.recoveryLife;
            hungry += maxHungry * system.playerSleepRecoveryHungryPercent + savePointUpgradeAbility.recoveryHungry ;
            if (life >= maxLife) {
                life = maxLife;
            }
            if (hungry >= maxHungry) {
                hungry = maxHungry;
            }
        }
        Save();
        this.enabled = false;
    }
    /// <summary>
    /// Penalties scale with the current maxima, and a result of exactly 0 life counts as dead.
    /// </summary>
    public bool NightOverIsDead() {
        var system  = GameData.instance.GetSystem();
        DecLife(maxLife * system.playerNoSleepPanltyLifePercent);
        DecHungry(maxHungry * system.playerNoSleepPanltyHungryPercent);
        if (life <= 0) {
            return true;
        } else {
            return false;
        }
    }
    /// <summary>
    /// With no stored data, starts from the base system maxima without upgrades and creates empty
    /// quest collections.
    /// </summary>
    public void LoadSaveData() {
        var data = (SaveData)SecurityPlayerPrefs.GetObject(SecurityPlayerPrefs.Keys.OBJECT_PLAYER_DATA);
        if (data != null)
        {
            hungry = data.hungry;
            life = data.life;
            SetItemId(data.itemId);
            dialogueQuestDic = data.dialogueQuestDic;
            questList = data.questList;
            clearQuestList = data.clearQuestList;
     
        } else
        {
            var system = GameData.instance.GetSystem();
            hungry = system.playerMaxHungry;
            life = system.playerMaxLife;
            SetItemId(null);
            dialogueQuestDic = new Dictionary<string, Dictionary<string, bool>>();
            questList = new List<string>();
            clearQuestList = new List<string>();
        }
    }
    public void Save() {
        var saveData = new SaveData
        {
            hungry = hungry,
            life = life,
            itemId = itemId,
            dialogueQuestDic = dialogueQuestDic,
            questList = questList,
            clearQuestList = clearQuestList
        };
        SecurityPlayerPrefs.SetObject(SecurityPlayerPrefs.Keys.OBJECT_PLAYER_DATA, saveData);
    }
    /// <summary>
    /// Adds a flat amount from system data, capped at maxHungry.
    /// </summary>
    public void RecoveryHungry() {
        hungry += GameData.instance.GetSystem().adRecoveryHungry;
        if (hungry > maxHungry)
        {
            hungry = maxHungry;
        }
        CanvasManager.instance.gameUI.UpdateHungrySlider(hungry, maxHungry);
    }

    /// <summary>
    /// The QuestDic lookup runs first, so an unknown id throws. The method returns false if the
    /// quest is already cleared or active. A quest with dialogue entries is tracked per NPC, and
    /// any other quest goes into questList.
    /// </summary>
    public bool acceptQuest(string questId)
    {
        var questItem = GameData.instance.QuestDic[questId];
        if (clearQuestList.Contains(questId)) {
            return false;
        }
        if (questList.Contains(questId)) {
            return false;
        }
        if (new List<string>(dialogueQuestDic.Keys).Contains(questId)) {
            return false;
        }
        if (questItem.questDialogueDictionary.Count > 0) {
            var boolDic = new Dictionary<string, bool>();
            foreach (var npcId in questItem.questDialogueDictionary.Keys) {
                boolDic.Add(npcId, false);
            }
            dialogueQuestDic.Add(questId, boolDic);
        } else {
            questList.Add(questId);
        }
        return true;
    }
    public bool IsInQuestCompleteList(string questId) {
        return clearQuestList.Contains(questId);
    }
    public bool IsInQuestList(string questId)
    {
        if (questList.Contains(questId)) {
            return true;
        }
        if (new List<string>(dialogueQuestDic.Keys).Contains(questId)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Finds the first quest, in dictionary order, that still waits on this NPC, marks that NPC
    /// done and returns the quest id. The call itself consumes the dialogue, so a repeat call for
    /// the same NPC moves on or returns false.
    /// </summary>
    public bool IsInDialogueQuest(string npcId, out string returnQuestId)
    {
     
        returnQuestId = null;
        foreach (var questId in dialogueQuestDic.Keys) {
            var boolDic = dialogueQuestDic[questId];
            if (new List<string>(boolDic.Keys).Contains(npcId)) {
                if (!boolDic[npcId]) { 
                    boolDic[npcId] = true;
                    returnQuestId = questId;
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// True only when the quest is tracked in dialogueQuestDic and every one of its NPC flags is
    /// true.
    /// </summary>
    public bool OtherNpcDialogue(string questId) {
        if (!dialogueQuestDic.ContainsKey(questId)) {
            return false;
        }
        if (dialogueQuestDic[questId].ContainsValue(false)) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Does nothing when the id is in neither active collection.
    /// </summary>
    public void QuestClear(string questId)
    {
        if (questList.Contains(questId)) {
            questList.Remove(questId);
            clearQuestList.Add(questId);
        } else {
            if (new List<string>(dialogueQuestDic.Keys).Contains(questId)) {
                dialogueQuestDic.Remove(questId);
                clearQuestList.Add(questId);
            }
        }
    }

    /// <summary>
    /// Same tracking as acceptQuest but without its checks. Dictionary.Add throws ArgumentException
    /// if the id is already in dialogueQuestDic.
    /// </summary>
    public void AddQuestList(string questId)
    {
        var questItem = GameData.instance.QuestDic[questId];
        if (questItem.questDialogueDictionary.Count > 0) {
            var boolDic = new Dictionary<string, bool>();
            foreach (var npcId in questItem.questDialogueDictionary.Keys) {
                boolDic.Add(npcId, false);
            }
            dialogueQuestDic.Add(questId, boolDic);
        } else {
            questList.Add(questId);

        }
    }

	public void TargetPositionToCurrentPosition()
	{
        targetPosition = this.transform.position;
	}

    /// <summary>
    /// Clamps at 0 and refreshes the slider. Death itself is handled by DecTime on a later frame
    /// while the drain is running.
    /// </summary>
    public void DecLife(float life)
	{
        this.life -= life;
        if (this.life < 0)
        {
            this.life = 0;
        }
        CanvasManager.instance.gameUI.UpdateLifeSlider(this.life, maxLife);
    }
    public void DecHungry(float hungry)
    {
        this.hungry -= hungry;
        if (this.hungry < 0)
        {
            this.hungry = 0;
        }
        CanvasManager.instance.gameUI.UpdateHungrySlider(this.hungry, maxHungry);
    }
    public void SetActiveCollider(bool isActive) {
        capsuleCollider2D.enabled = isActive;
    }
}
