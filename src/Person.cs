/*
 * Models a worker agent with stamina, food and water needs, a carried-item model and a walking
 * bob. Update advances the walk cycle while moving and lets an interrupted step finish.
 * ConfigureVisibleItems swaps the carried model when the inventory's item changes. Eating and
 * drinking use up inventory, or set need flags when nothing is available. Inhabit puts a tired
 * person to sleep, ExpendStamina drains food before stamina, and GetData and LoadFromData save and
 * restore the needs under short keys.
 */
using UnityEngine;
using System;
using System.Linq;

[SelectionBase]
public class Person : ItemAgent {

    public bool isSleeping = false;
    public bool needsWater = false;
    public bool needsFood = false;

    [NonSerialized]
    public float stamina;
    [NonSerialized]
    public float maxStamina;
    [NonSerialized]
    public float food;
    [NonSerialized]
    public float maxFood;
    [NonSerialized]
    public float water;
    [NonSerialized]
    public float maxWater;

    public ItemType carriedItemType;
    public GameObject carriedItem;
    public float walkAnimationProgress = 0f;

    protected override void Awake() {
        base.Awake();
        this.stamina = 100f;
        this.maxStamina = 100f;

        this.food = 100f;
        this.maxFood = 100f;

        // Water starts and caps at 1, unlike the 100 used for stamina and food.
        this.water = 1f;
        this.maxWater = 1f;
        this.useSubPaths = true;
    }

    protected override void Update () {
        base.Update();

        // While moving, progress advances five cycles per game second and wraps into [0, 1). When
        // stopped mid-step, it keeps advancing until it reaches 1 and resets to 0, and the agent
        // is repositioned each frame so the bob settles back.
        if (this.moveState == MoveState.Moving) {
            this.walkAnimationProgress += TimeManager.deltaGameTime * 5f;
            this.walkAnimationProgress = this.walkAnimationProgress % 1f;
        } else if (this.walkAnimationProgress > 0f && this.walkAnimationProgress < 1f) {
            this.walkAnimationProgress += TimeManager.deltaGameTime * 5f;
            if (this.walkAnimationProgress >= 1f) {
                this.walkAnimationProgress = 0f;
            }
            this.MoveTo(this.PositionForCurrentProgress(), this.RotationForCurrentProgress());
        }
    }

    protected override void ConfigureVisibleItems() {
        // An empty inventory hides the model, the same item type shows the existing model, and a
        // new type destroys the old model and instantiates the item prefab under this transform if
        // one exists. carriedItemType is not cleared when the inventory empties, so the same type
        // returning reuses the hidden model.
        ItemType anyCarriedItemType = inventory.AnyItem();
        if (anyCarriedItemType == ItemType.None) {
            if (null != carriedItem) {
                carriedItem.SetActive(false);
            }

        } else if (anyCarriedItemType == carriedItemType) {
            if (null != carriedItem) {
                carriedItem.SetActive(true);
            }

        } else {
            carriedItemType = anyCarriedItemType;
            if (null != carriedItem) {
                Destroy(carriedItem);
                carriedItem = null;
            }
            GameObject prefab = PrefabManager.ItemPrefab(carriedItemType);
            if (null != prefab) {
                carriedItem = (GameObject)GameObject.Instantiate(prefab, base.transform);
                carriedItem.transform.localPosition = new Vector3(0, 0.5f, 0.25f);  
                carriedItem.gameObject.name = "Worker Carried Item " + anyCarriedItemType;
            }
        }
    }

    public static string Title(Job type) {
        switch (type) {
        case Job.Lumberjack:
            return "Lumberjack";
        }
        return "Worker";
    }
    public override Vector3 CubeHighlightSize() {
        return new Vector3(0.75f, 1f, 0.75f);
    }

    /// <summary>
    /// Each bread adds 45 to food, which is not clamped to maxFood here; without bread, needsFood
    /// is set instead.
    /// </summary>
    public void TryEatFood() {
        Debug.Log("try eat food ");
        if (inventory.Count(ItemType.Bread) > 0) {
            Debug.LogWarning("EATING FOOD!");
            inventory.RemoveItem(ItemType.Bread);
            food += 45;
            needsFood = false;
        } else {
            needsFood = true;
        }
    }

    /// <summary>
    /// Each water item adds 60 to water; without one, needsWater is set instead.
    /// </summary>
    public void TryDrinkWater() {
        if (inventory.Count(ItemType.Water) > 0) {
            inventory.RemoveItem(ItemType.Water);
            water += 60;
            needsWater = false;
        } else {
            needsWater = true;
        }
    }

    public override void Inhabit(BehaviorTarget b) {
        base.Inhabit(b);
        // Sleep starts only when stamina is below its maximum and the target reports it can
        // restore this agent's stamina.
        if (stamina < maxStamina && b.CanRestoreAgentStamina(this)) {
            GoToSleep();
        }
    }

    public void GoToSleep() {
        isSleeping = true;
    }

    public void WakeUp() {
        isSleeping = false;
    }

    /// <summary>
    /// Thresholds: 25 or fewer gives 1, up to 75 gives 2, up to 300 gives 3, up to 1000 gives 4,
    /// and more gives 5; for example, 80 gives 3.
    /// </summary>
    public int LevelForItemHarvestCount(int count) {
        if (count <= 25) return 1;
        if (count <= 75) return 2;
        if (count <= 300) return 3;
        if (count <= 1000) return 4;
        return 5;
    }

    public override bool HasStamina(float testAmount) {
        // Zero or negative costs always pass; otherwise stamina must strictly exceed the cost, so
        // 10 stamina fails a cost of 10.
        return (testAmount <= 0 || this.stamina > testAmount);
    }

    public override AgentData GetData() {
        AgentData data = base.GetData ();
        data.AddProperty ("s", stamina.ToString ());
        data.AddProperty ("ms", maxStamina.ToString ());
        data.AddProperty ("f", food.ToString ());
        data.AddProperty ("mf", maxFood.ToString ());
        data.AddProperty ("w", water.ToString ());
        data.AddProperty ("mw", maxWater.ToString ());
        return data;
    }

    public override void LoadFromData (AgentData data) {
        base.LoadFromData (data);
        stamina = data.FloatProperty ("s");
        maxStamina = data.FloatProperty ("ms");
        food = data.FloatProperty ("f");
        maxFood = data.FloatProperty ("mf");
        water = data.FloatProperty ("w");
        maxWater = data.FloatProperty ("mw");

        // The stamina and food maxima are forced back to 100 after loading, overriding the saved
        // values, while maxWater keeps its saved value.
        maxStamina = 100f;
        maxFood = 100f;
    }

    public override void ExpendStamina(float rawAmount) {
        // Food absorbs the cost first at half the stamina loss, and any remainder comes straight
        // from stamina. For example, food 5 and cost 8 leave food at 0 and lower stamina by 2.5 +
        // 3 = 5.5.
        float foodAmount = Mathf.Min(food, rawAmount);
        food -= foodAmount;
        rawAmount -= foodAmount;
        stamina -= foodAmount * 0.5f;
        stamina -= rawAmount;
    }

    protected override Vector3 PositionForCurrentProgress() {
        Vector3 pos = base.PositionForCurrentProgress();

        // The sine of progress times pi rises from 0 to 1 at mid-step and back again, lifting the
        // agent up to 0.3 and stretching its height up to 1.15 times; the scale is applied to the
        // transform as a side effect.
        float verticalProgress = Mathf.Abs(Mathf.Sin(this.walkAnimationProgress * Mathf.PI));
        float verticalOffset = Mathf.Lerp(0f, 0.3f, verticalProgress);
        float verticalscale = Mathf.Lerp(1f, 1.15f, verticalProgress);
        transform.localScale = new Vector3(1f, verticalscale, 1f);
        pos += new Vector3(0f, verticalOffset, 0f);


        return pos;
    }
}
