using UnityEngine;

public class ResourceBuilding : Building
{
    protected bool indicatorDisplayed = false; 
    protected GameObject collectible;
    protected CollectResource collectibleScript;

    protected ParticleSystem _buffParticle;

    // buff particle
    public string buffParticleName = "building_buff";
    private ParticleSystem buffParticle
    {
        get
        {
            // Loaded on first use; if the prefab is missing, _buffParticle stays null and the load
            // is tried again every frame.
            if (_buffParticle == null) { loadBuffParticle(); }
            return _buffParticle;
        }
    }

    private void loadBuffParticle()
    {
        Object prefab = Resources.Load(buffParticleName);

        if (prefab)
        {
            GameObject go = Instantiate(prefab) as GameObject;
            Transform t = go.transform;
            // Parented to the building at its origin, so the particle moves with the building and
            // is destroyed with it.
            t.parent = cachedTransform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;

            _buffParticle = go.GetComponentInChildren<ParticleSystem>();
        }
    }

    public override void Start()
    {
        base.Start();
        indicatorDisplayed = false;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        if (collectible)
        {
            Destroy(collectible);
        }
    }

    protected override void Update()
    {
        base.Update();

        // Buffs and production run only in the player's own stronghold; in every other level this
        // update returns early.
        if(GameManager.Instance.CurrentLevel == null || GameManager.Instance.CurrentLevel.LevelType != LevelType.STRONGHOLD)
        {
            return;
        }

        // buff particle
        if (buffParticle)
        {
            float buff = GetBuff();

            // A buff above 1 shows the particle; exactly 1, the default, hides it.
            if (buff > 1f)
            {
                if (!buffParticle.isPlaying)
                {
                    buffParticle.Play();
                }
            }
            else
            {
                if (buffParticle.isPlaying)
                {
                    buffParticle.Stop();
                }
            }
        }


        // Only generate WHEN NOT still building (or upgrading)
        if (Data == null)
        {
            return;
        }

        // Checked once a second: each pass moves ItemGenNextTime one second ahead. Production
        // stops while the building is being moved or upgraded.
        if (!Moving && !Upgrading && NetworkManager.GetServerTime() >= Data.ItemGenNextTime)
        {
            #region Resource generation logic

            // Do main resource generation
            // Gah math says: Amount generated per tick = Frequency (hour to second) * (Amount per hour / Frequency (second))
            // Gah math says: Amount generated per tick = Amount per hour / 3600 (seconds per hour)
            // Example:
            // Trap A produces 50 iron every 4 hours
            // Declare: FrequencyInSecond = 4 hours per second
            // Calculate how many iron a trap should produce eeach hour = Trap A amount to produce / FrequencyInSecond = 50 iron per 4 hours
            // Calculate how much iron a trap produces every second = FrequencyInSecond * AmountPerHour / HourInSecond
            // Example: 1hr * 50 iron (produced every 4hours) / 3600 seconds per hour = 0.013888 iron per second

            float deltaTimeGen = GetTimeSinceLastResourceProduced();

            Data.ItemGenNextTime = NetworkManager.GetServerTime().AddSeconds(1f); // add 1 seconds
            UpdateData();

            // Nothing is added once the amount is above capacity, and Mathf.Min caps each addition
            // at the storage space.
            if (Data.ItemAmount <= Data.ItemStorageSpace)
            {
                //if building is not full, charge a new gold coin every n seconds
                //also see TapAppropriationEffect.cs
                Data.ItemAmount = Mathf.Min(Data.ItemAmount + GetProducedResourcesAmount(deltaTimeGen, true), (float)Data.ItemStorageSpace);

                //if building filling is still below the threshold do not issue the economy indicator yet
                if (IsStorageAlmostFull())
                {
                    //is a new indicator needed?
                    Vector3 spawnPosition = centerAnchor ? centerAnchor.position : cachedTransform.position;
                    // The indicator appears 3.5 world units above the building's center anchor, or
                    // above its transform if there is no anchor.
                    Vector3 worldPosition = spawnPosition + Vector3.up * 3.5f;

                    Vector3 screenPosition = ToolKit.GetPositionOnScreen(worldPosition);

                    collectible = GUIManager.Instance.AddCollectable(screenPosition);
                    if (collectible != null)
                    {
                        collectibleScript = collectible.GetComponent<CollectResource>();
                        if (collectibleScript != null)
                        {
                            collectibleScript.OwnerBuilding = this;
                            collectibleScript.SetClickType(GetCollectibleType());

                            // indicatorDisplayed is never cleared in this class after Start, so a
                            // building spawns at most one indicator unless something else resets
                            // the flag.
                            indicatorDisplayed = true;
                        }
                        else
                        {
                            // An indicator without a CollectResource is destroyed, and
                            // indicatorDisplayed stays false so the next tick tries again.
                            Destroy(collectible);
                        }
                    }
                }
            }

            #endregion Resource generation logic
        }
    }


    /// <summary>
    /// Check if building storage is filled enough to show the collect indicator
    /// </summary>
    /// <returns>boolean</returns>
    private bool IsStorageAlmostFull()
    {
        if(TutorialsManager.Instance.AnyMainTutorialsLeftToDo())
        {
            //show only during NON-Tutorial sessions
            return false;
        }

        // The threshold is 6.5% of capacity; for example, a storage space of 1000 shows the
        // indicator at 65.
        return Data.ItemAmount >= Data.ItemStorageSpace * 0.065f && !indicatorDisplayed;
    }

    public float GetUncollectedResourceAmount()
    {
        float deltaTimeGen = GetTimeSinceLastResourceProduced();

        return GetProducedResourcesAmount(deltaTimeGen);
    }

    /// <summary>
    /// Calculate the amount of produced resources,in case player decides to taps the stats for each building
    /// </summary>
    /// <param name="deltaTimeGen">Time since the resources have been last picked</param>
    /// <param name="applyBuff">Defines wether hero buff has to be applied on the results</param>
    /// <returns>resource amount</returns>
    private float GetProducedResourcesAmount(float deltaTimeGen, bool applyBuff = false)
    {
        // The production speed is an amount per hour, and it is divided by 3600 below to give an
        // amount per second.
        float resourceProductionSpeed = BuildingManager.Instance.GetProductionSpeed(buildingType, Level);

        // For example, 180 per hour gives 0.05 per second, and 10 seconds gives 0.5.
        float generatedResourcesPerSecond = resourceProductionSpeed / 60f / 60f;

        // Only Update applies the buff. GetUncollectedResourceAmount leaves it out, so the figure
        // it shows can be lower than what is actually produced.
        if (applyBuff)
        {
            float buff = GetBuff();

            generatedResourcesPerSecond *= buff;
        }

        return deltaTimeGen * generatedResourcesPerSecond;
    }

    /// <summary>
    /// Dummy building-type specific function, to be implemented in each derived class 
    /// </summary>
    /// <returns>buff value</returns>
    protected virtual float GetBuff()
    {
        return 1f;
    }

    /// <summary>
    /// Calculate the time delta from last time the resources have been gathered
    /// </summary>
    /// <returns>time in seconds</returns>
    private float GetTimeSinceLastResourceProduced()
    {
        System.TimeSpan deltaTimeSpan = NetworkManager.GetServerTime() - Data.ItemGenNextTime;

        // The extra second covers the tick up to ItemGenNextTime. A call exactly at that time
        // gives 1; a call 2.5 seconds late gives 3.5.
        float deltaTimeGen = (float)deltaTimeSpan.TotalSeconds + 1f;

        return deltaTimeGen;
    }

    protected virtual CollectibleType GetCollectibleType()
    {
        return CollectibleType.Gold;
    }

    protected override void StartUpgrade(bool fromServer)
    {
        // Upgrades of buildings that are not buildable are dropped silently.
        if (!buildable)
        {
            return;
        }

        base.StartUpgrade(fromServer);
    }
    
    public override float GetValueMin()
    {
        return 0f;
    }

    public override float GetValueMax()
    {
        return Data.ItemStorageSpace;
    }

    public override float GetValueCurrent()
    {
        return Data.ItemAmount;
    }
}
