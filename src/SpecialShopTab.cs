/*
 * Fills a shop tab for the current event's decoration building. OnEnable finds that building's
 * base data and any placed instance. It then shows the current stats, price and time, plus either
 * the next level's stats and price or a maxed state. The index field holds the shown level:
 * pathsForPrefabs is read at index-1 for the current image and at index for the next one. Two
 * image generators are spawned far from the origin, reused on later enables, and destroyed in
 * OnDestroy; their cameras feed the current and next image widgets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// component to display information about the event building in the shop
/// </summary>
public class SpecialShopTab : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel[] statLabels;
    public UILabel descLabel;

    public UILabel currentPriceLabel;
    public UILabel currentTimeLabel;

    public UILabel nextLevelLabel;
    public UILabel[] nextStatLabels;
    public UILabel nextPriceLabel;
    public UILabel nextTimeLabel;
    public UILabel maxReachedLabel;

    public BuildSpecialButton buildButton;
    public UpgradeSpecialButton upgradeButton;

    public UITexture currentImage;
    public UITexture nextImage;

    public GameObject upgradeContainer;
    public GameObject currentPanel;
    public GameObject upgradePanel;

    /// <summary>
    /// Prefab paths per level: entry i is used for level i+1, so the array length is the highest
    /// level the tab offers.
    /// </summary>
    public string[] pathsForPrefabs;

    private GameObjectImageGenerator currentGenerator;
    private GameObjectImageGenerator nextGenerator;

    /// <summary>
    /// Placed event building, or null when none was found. This choice decides between the build
    /// layout and the upgrade layout.
    /// </summary>
    private Building building;
    private BuildingBaseData buildingBaseData;
    /// <summary>
    /// Level shown as current. It is 0 while nothing is built and is then raised to 1, so the image
    /// lookups start at the first prefab.
    /// </summary>
    private int index;
    
    /// <summary>
    /// refresh all elements based on the active pearl shop
    /// </summary>
    void OnEnable()
    {
        List<BuildingBaseData> datas = new List<BuildingBaseData>();
        BuildingManager.Instance.GetBuildingsByCategory(ref datas, eBuildingCategory.DECORATION);

        foreach (BuildingBaseData data in datas)
        {
            // Takes the first decoration whose class is EVENT and whose event matches the active
            // one.
            if (data.BuildingClass == eBuildingClass.EVENT && data.EventType == GameManager.Instance.currentEvent)
            {
                buildingBaseData = data;
                break;
            }
        }

        foreach (Building b in Building.AllInstances)
        {
            if (b.buildingClass == eBuildingClass.EVENT && b.buildingEvent == GameManager.Instance.currentEvent)
            {
                building = b;
                break;
            }
        }

        if (maxReachedLabel)
        {
            maxReachedLabel.text = Language.Get("SPECIAL_STORE_TAB_MAX_LABEL").Replace("[NUM]", GameManager.Instance.GetPlayerName()).Replace("[PREMIUM_CURRENCY_PLURAL]", GameManager.Instance.GetPlayerName());
            NGUITools.SetActive(maxReachedLabel.gameObject, false);
        }

        nameLabel.text = GetName(buildingBaseData).ToUpperInvariant();
        descLabel.text = Language.Get(buildingBaseData.BuildingType.ToString() + "_DESCRIPTION");

        BuildingLevel currentLevel = null;
        // Not built: the tab shows the build button and the level-1 price, and the upgrade button
        // shows only with its disabled sprite.
        if (building == null)
        {
            index = 0;
            buildButton.buildingType = buildingBaseData.BuildingType;

            NGUITools.SetActive(buildButton.gameObject, true);

            NGUITools.SetActive(currentTimeLabel.gameObject, true);
            NGUITools.SetActive(upgradeButton.gameObject, true);
            NGUITools.SetActive(upgradeButton.disabledSprite, true);

            upgradeButton.building = null;

            int price = BuildingManager.Instance.GetPriceForLevel(buildingBaseData.BuildingType, 1);
            currentPriceLabel.text = price.ToString();

            // The price turns red when it is above the player's gems.
            if (price > GameManager.Instance.GetGems())
            {
                currentPriceLabel.color = Color.red;
            }
            else
            {
                currentPriceLabel.color = Color.white;
            }

            currentLevel = BuildingManager.Instance.GetBuildingLevelDataFor(buildingBaseData.BuildingType, 1);
            if (currentLevel != null)
            {
                // Build time is in seconds. For example, 45 gives 0.75 minutes and is shown as 45
                // seconds, and 90 gives 1.5 minutes and is shown as minutes.
                float buildtimeInMins = (int)currentLevel.buildingtime / 60f;
                
                if (buildtimeInMins < 1f)
                {
                    currentTimeLabel.text = Language.Get("SPECIAL_TIME") + ": " + (int)(buildtimeInMins * 60f) + " " + Language.Get("SPECIAL_TIME_SECONDS");
                }
                else
                {
                    currentTimeLabel.text = Language.Get("SPECIAL_TIME") + ": " + buildtimeInMins + " " + Language.Get("SPECIAL_TIME_MINUTES");
                }
            }
        }
        else
        {
            // Built: the placed building's level becomes the current level, and the build button
            // is hidden.
            index = building.Level;
            currentLevel = BuildingManager.Instance.GetBuildingLevelDataFor(buildingBaseData.BuildingType, index);

            NGUITools.SetActive(buildButton.gameObject, false);
        }
        
        if (currentLevel != null)
        {
            statLabels[0].text = currentLevel.hitpoints.ToString();
        }
        
        // A next level exists while index is below the path count. With 3 paths, levels 0 to 2
        // show a next level and level 3 shows as maxed.
        if (index <= pathsForPrefabs.Length-1)
        {
            upgradeContainer.SetActive(true);

            if (index == 0)
            {
                // An unbuilt building is shown as level 1, so the next level is 2 and the images
                // use pathsForPrefabs[0] and [1].
                index++;
            }
            else
            {
                NGUITools.SetActive(buildButton.gameObject, false);
                NGUITools.SetActive(currentTimeLabel.gameObject, false);
                
                // The upgrade button is bound to the placed building and initialised before it is
                // shown enabled.
                upgradeButton.building = building;
                upgradeButton.Init();

                NGUITools.SetActive(upgradeButton.gameObject, true);
                NGUITools.SetActive(upgradeButton.disabledSprite, false);
            }

            nextLevelLabel.text = Language.Get("PEARL_SHOP_UPGRADE_LABEL").Replace("[NUM]", "" + (index + 1));

            int price = BuildingManager.Instance.GetPriceForLevel(buildingBaseData.BuildingType, index + 1); 

            nextPriceLabel.text = price.ToString();

            if (price > GameManager.Instance.GetGems())
            {
                nextPriceLabel.color = Color.red;
            }
            else
            {
                nextPriceLabel.color = Color.white;
            }

            BuildingLevel nextLevel = BuildingManager.Instance.GetBuildingLevelDataFor(buildingBaseData.BuildingType, index + 1);
            if (nextLevel != null)
            {
                // Shows the hitpoint gain over the current level, so currentLevel must be non-null
                // here.
                nextStatLabels[0].text = "+" + (nextLevel.hitpoints - currentLevel.hitpoints);

                float buildtimeInMins = (int)nextLevel.buildingtime / 60f;

                if (buildtimeInMins < 1f)
                {
                    nextTimeLabel.text = Language.Get("PEARL_SHOP_UPGRADE_TIMELABEL").Replace("[NUM]", "" + (int)(buildtimeInMins * 60f) + " " + Language.Get("SPECIAL_TIME_SECONDS"));
                }
                else
                {
                    nextTimeLabel.text = Language.Get("PEARL_SHOP_UPGRADE_TIMELABEL").Replace("[NUM]", "" + (int)(buildtimeInMins * 60f) + " " + Language.Get("SPECIAL_TIME_SECONDS"));
                }
            }
        }
        else
        {
            // Max level: the upgrade area and build time are hidden and the maxed label is shown.
            upgradeContainer.SetActive(false);
            NGUITools.SetActive(currentTimeLabel.gameObject, false);
            nextLevelLabel.text = Language.Get("BLACK_MARKET_UNIT_MAXED");
            NGUITools.SetActive(maxReachedLabel.gameObject, true);
        }

        // The generator is created once and then reused; later enables only reset its background
        // and building. Its spawn point is 10000 on each axis, far from the origin.
        if (currentGenerator == null)
        {
            UnityEngine.Object oldCurrentPrefab = Resources.Load("GameObjectImageGeneratorObj");
            if (oldCurrentPrefab)
            {
                GameObject obj = (GameObject)UnityEngine.Object.Instantiate(oldCurrentPrefab, new Vector3(10000, 10000, 10000), Quaternion.identity);
                currentGenerator = obj.GetComponent<GameObjectImageGenerator>();

                if (currentGenerator)
                {
                    currentGenerator.BackgroundColor = new Color(0.2705f, 0.3961f, 0.4823f, 0.0f);
                    // index-1 selects the current level's prefab path.
                    currentGenerator.SetBuilding(pathsForPrefabs[index - 1]);
                }
            }
            else
            {
                Debug.LogError("Cannot find object generator prefab for current");
            }
        }
        else
        {
            currentGenerator.BackgroundColor = new Color(0.2705f, 0.3961f, 0.4823f, 0.0f);
            currentGenerator.SetBuilding(pathsForPrefabs[index - 1]);
        }

        if (currentGenerator)
        {
            // Points the widget's camera component at the generator's camera, so currentImage
            // shows the rendered building.
            EnableBuildingCamera cameraComponent = currentImage != null ? currentImage.GetComponent<EnableBuildingCamera>() : null;
            if (cameraComponent)
            {
                cameraComponent.buildingCamera = currentGenerator.rtsCamera;
            }
        }

        if (index <= pathsForPrefabs.Length-1)
        {
            if (nextGenerator == null)
            {
                UnityEngine.Object prefab = Resources.Load("GameObjectImageGeneratorObj");
                if (prefab)
                {
                    // Spawned at the opposite corner from the current generator, so the two
                    // generators stay far apart.
                    GameObject obj = (GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(-10000, -10000, -10000), Quaternion.identity);
                    nextGenerator = obj.GetComponent<GameObjectImageGenerator>();

                    if (nextGenerator)
                    {
                        nextGenerator.BackgroundColor = new Color(0.2705f, 0.3961f, 0.4823f, 0.0f);
                        nextGenerator.SetBuilding(pathsForPrefabs[index]);
                    }
                }
                else
                {
                    Debug.LogError("Cannot find object generator prefab for current");
                }
            }
            else
            {
                nextGenerator.BackgroundColor = new Color(0.2705f, 0.3961f, 0.4823f, 0.0f);
                nextGenerator.SetBuilding(pathsForPrefabs[index]);
            }
        }

        if (nextGenerator)
        {
            EnableBuildingCamera cameraComponent = nextImage != null ? nextImage.GetComponent<EnableBuildingCamera>() : null;
            if (cameraComponent)
            {
                cameraComponent.buildingCamera = nextGenerator.rtsCamera;
            }
        }
    }

    /// <summary>
    /// The generators are separate scene objects, so they are destroyed explicitly together with
    /// the tab.
    /// </summary>
    void OnDestroy()
    {
        if (currentGenerator != null)
        {
            Destroy(currentGenerator.gameObject);
        }

        if (nextGenerator != null)
        {
            Destroy(nextGenerator.gameObject);
        }
    }

    /// <summary>
    /// Localised building name, keyed by the enum name of the building type.
    /// </summary>
    public string GetName(BuildingBaseData buildingData)
    {
        return Language.Get(buildingData.BuildingType.ToString());
    }
}
