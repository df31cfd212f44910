/*
 * Shows the town's money production, its money storage and one row per money-producing building,
 * and redraws all three whenever a Town change event fires while the page is enabled. Refresh
 * first fills the two summary displays from Models.town, then rebuilds the rows through the pool:
 * Mark before the loop, one AddTo per matching building, and Trim after it. Each row is a pooled
 * MoneyInfoItem that reads its own building's figures in Init.
 */
using drataVio.core;
using drataVio.models;
using prefabs;
using UnityEngine;
using UnityEngine.UI;

public class MoneyPage : Page
{
    public Image productionDisplay;
    public Image productionDisplayBg;
    public Text productionText;
    public Text productionPercent;

    public Image storageDisplay;
    public Text storageText;
    public Text storagePercent;

    public Transform moneyInfoContainer;

    public MoneyInfoItem moneyInfoPrefab;

    /// <summary>
    /// The row pool is created once in Awake from moneyInfoPrefab. Awake runs before OnEnable
    /// subscribes, so the pool exists by the time Refresh runs.
    /// </summary>
    private GOPool<MoneyInfoItem> _moneyInfoItems;

    public Sprite redIconBg;
    public Sprite greenIconBg;

    public override string GetTitle()
    {
        return drataVio.models.Models.i18n.Get("moneyOverview");
    }

    void Awake()
    {
        _moneyInfoItems = GOPool.Create(moneyInfoPrefab);
    }

    void OnEnable()
    {
        // The handler is removed again in OnDisable, so a hidden page does not refresh. The page
        // only changes when a Town change arrives.
        ChangeEventSource<Town>.Changed += OnTownChanged;
    }

    void OnDisable()
    {
        ChangeEventSource<Town>.Changed -= OnTownChanged;
    }

    void OnTownChanged(object sender, ChangedArgs<Town> args)
    {
        Refresh();
    }

    private void Refresh()
    {
        SetProduction();
        SetStorage();

        _moneyInfoItems.Mark();
        // A building gets a row only if its constants give resource "money" and class
        // "production"; money buildings of any other class are skipped.
        foreach (Town.Building bldg in Models.town.buildings.Values)
        {
            Constants.Building bldgData = Models.con.buildings[bldg.type];
            if (bldgData.resource != "money")
                continue;
            if (bldgData.clazz != "production")
                continue;

            _moneyInfoItems.AddTo(moneyInfoContainer).Init(bldg);
        }
        _moneyInfoItems.Trim();
        
    }

    void Clear()
    {
        foreach (Transform t in moneyInfoContainer)
        {
            Destroy(t.gameObject);
        }
    }

    void SetProduction()
    {
        float energyLevel = Models.town.GetEnergyLevel();
        
        // Both images get the same sprite: green at an energy level of 0.9 or more and red below
        // it, so 0.9 shows green and 0.89 shows red.
        productionDisplay.sprite = productionDisplayBg.sprite = energyLevel >= 0.9f ? greenIconBg : redIconBg;
        productionDisplay.fillAmount = energyLevel;
        
        // The shown production is the town's maximum money production scaled by the energy level.
        // For example, 2000 × 0.75 gives "1,500" with N0 grouping.
        productionText.text = Models.i18n.Get("outpost.resourceData.text", "prod", (Models.town.maxProduction["money"] * energyLevel).ToString("N0"));
        productionPercent.text = energyLevel.ToString("P0");
    }

    void SetStorage()
    {
        float current = Models.town.wares.money;
        int max = Models.town.maxWares.money;
        // This is a float division: 2500 of 10000 gives 0.25, which fills a quarter of the bar and
        // shows 25 % through P0 (the spacing follows the current culture).
        float amount = current / max;

        storageDisplay.fillAmount = amount;

        storageText.text = string.Format("{0} / {1}", current.ToString("N0"), max.ToString("N0"));
        storagePercent.text = amount.ToString("P0");
    }
}
