/*
 * A UI button that lets the squad leader use its active talent, and fires the leader's passive
 * talent once at start while a replay is being recorded. Awake caches the leader, and SetUpSprites
 * loads the talent modifiers into leaderValuesForTalent and sets the cooldown and icons.
 * OnActivate takes one of two paths. Instant talents are recorded, their effect component is
 * created on first use and then reused, and the cooldown starts. The three targeted talents arm a
 * touch mode instead: the next press and release through TouchManager pick a ground point, and the
 * cast goes ahead only if that point lies within the talent's range.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaderSkillUseButton : Item
{
    override protected void Awake()
    {
        // The leader and its unit type are set before base.Awake, so they are filled in before the
        // base initialisation goes on to anything else.
        leader = SquadManager.Instance.GetLeader();
        leaderType = leader.unitType;    
        base.Awake();
    }

    protected override void SetUpSprites()
    {
        // When the button is already disabled and flagged as a leader skill, the disabled state
        // shows the icon of Active_Talent_1 rather than Active_Talent.
        if (!m_Enabled && m_leaderSkill)
        {
            m_DisabledSprite.spriteName = LeaderManager.LeaderSkillSpriteNamesPerType[LeaderManager.Instance.Active_Talent_1];
        }

        // Only a unit whose type counts as a leader gets talent values. Any other unit leaves
        // action and passive at NORMAL, so Start fires nothing and OnActivate never casts.
        if (LeaderManager.IsLeader(leaderType))
        {
            m_leaderSkill = true;
            action = LeaderManager.Instance.Active_Talent;
            passive = LeaderManager.Instance.Passive_Talent;

            // NORMAL means there is no active talent. The button is disabled before any modifier
            // is read, so m_CoolDownTime and the values stay as they were.
            if (action == TalentTypes.NORMAL)
            {
                SetEnabled(false,true);//Entire button is usable only if active talent exists
                m_DisabledSprite.spriteName = LeaderManager.LeaderSkillSpriteNamesPerType[LeaderManager.Instance.Active_Talent_1];
                Debug.LogWarning("4 SLOT IS DISABLED"); 
                return;
            }
            // Each modifier category is fetched separately for the leader's type. Hitpoints and
            // amount are cast to int, which truncates, so 2.9 becomes 2.
            leaderValuesForTalent.baseDamage = LeaderManager.Instance.GetTalentModifier(leader.unitType, LeaderManager.SkillModifierCategorys.BASEDAMAGE);
            leaderValuesForTalent.cooldown = LeaderManager.Instance.GetTalentModifier(leader.unitType, LeaderManager.SkillModifierCategorys.COOLDOWN);
            leaderValuesForTalent.damage = LeaderManager.Instance.GetTalentModifier(leader.unitType, LeaderManager.SkillModifierCategorys.DAMAGE);
            leaderValuesForTalent.duration = LeaderManager.Instance.GetTalentModifier(leader.unitType, LeaderManager.SkillModifierCategorys.DURATION);
            leaderValuesForTalent.heal = LeaderManager.Instance.GetTalentModifier(leader.unitType, LeaderManager.SkillModifierCategorys.RANGE_HEAL);
            leaderValuesForTalent.range = LeaderManager.Instance.GetTalentModifier(leader.unitType, LeaderManager.SkillModifierCategorys.RANGE);
            leaderValuesForTalent.area = LeaderManager.Instance.GetTalentModifier(leader.unitType, LeaderManager.SkillModifierCategorys.AREA);
            leaderValuesForTalent.receivedDamage = LeaderManager.Instance.GetTalentModifier(leader.unitType, LeaderManager.SkillModifierCategorys.RECEIVED_DAMAGE);            
            leaderValuesForTalent.speedUp = LeaderManager.Instance.GetTalentModifier(leader.unitType, LeaderManager.SkillModifierCategorys.SPEEDUP);
            leaderValuesForTalent.hitpoints = (int)LeaderManager.Instance.GetTalentModifier(leader.unitType, LeaderManager.SkillModifierCategorys.HITPOINTS);
            leaderValuesForTalent.amount = (int)LeaderManager.Instance.GetTalentModifier(leader.unitType, LeaderManager.SkillModifierCategorys.AMOUNT);

            // This cooldown is what StartCoolDown receives after every cast that goes ahead.
            m_CoolDownTime = leaderValuesForTalent.cooldown;  

            // The normal, disabled and selected states all share the active talent's icon.
            m_Sprite.spriteName = m_DisabledSprite.spriteName = m_SelectedSprite.spriteName = LeaderManager.LeaderSkillSpriteNamesPerType[action];
        }
        else
        {
            // In this branch the disabled icon is changed only when a leader exists but has no
            // active talent.
            SetEnabled(false,true);    
            if (m_DisabledSprite != null && LeaderManager.Instance.Leader != UnitTypes.NONE && LeaderManager.Instance.Active_Talent == TalentTypes.NORMAL)
            {
                m_DisabledSprite.spriteName = LeaderManager.LeaderSkillSpriteNamesPerType[LeaderManager.Instance.Active_Talent_1];
            }

            Debug.LogError("UNIT IS NOT LEADER");   
            return;
        }
    }


    /// <summary>
    /// Passive talents run once, and only during replay recording. Each branch reads its talent
    /// dictionary, records a LeaderSpecialAttackEvent at Vector3.zero, then creates a new
    /// GameObject with the effect and calls ActualAction on it. The GameObject is not stored by
    /// this button.
    /// </summary>
    void Start()
    {
        if (passive == TalentTypes.NORMAL)
            return;
        if (!ReplayManager.Instance.IsRecording())
            return;

        // passive holds a single value and every branch tests a different talent, so at most one
        // branch runs.
        if (passive == TalentTypes.AND_GROG_FOR_ALL)
        {
            Dictionary<SkillModifierType, float> dic = LeaderManager.Instance.GetTalent(TalentTypes.AND_GROG_FOR_ALL, leaderType);
            float heal = dic[SkillModifierType.RANGE_HEAL_PERCENT];
            float range = dic[SkillModifierType.SPECIAL_RANGE_VALUE];
            LeaderTalentValues values = new LeaderTalentValues();
            values.range = range;
            values.heal = heal;
            values.talent = passive;
            LeaderSpecialAttackEvent le = new LeaderSpecialAttackEvent(leader.gameObject, Vector3.zero, values);
            ReplayManager.Instance.AddEvent(le);
            new GameObject("grog for alll").AddComponent<GrogForAll>().ActualAction(leader.gameObject, Vector3.zero, values);
        }

        if (passive == TalentTypes.TACTICIAN)
        {
            Dictionary<SkillModifierType, float> dic = LeaderManager.Instance.GetTalent(TalentTypes.TACTICIAN, leaderType);
            float damagereceived = dic[SkillModifierType.RECEIVED_DAMAGE_PERCENT];
            float damagereceivedRange = dic[SkillModifierType.SPECIAL_RANGE_VALUE];
            LeaderTalentValues values = new LeaderTalentValues();
            values.range = damagereceivedRange;
            values.receivedDamage = damagereceived;
            values.talent = passive;
            LeaderSpecialAttackEvent le = new LeaderSpecialAttackEvent(leader.gameObject, Vector3.zero, values);
            ReplayManager.Instance.AddEvent(le);
            new GameObject("tactician").AddComponent<Tactician>().ActualAction(leader.gameObject, Vector3.zero, values);
        }
        if (passive == TalentTypes.FEAST_OF_VITALITY)
        {
            Dictionary<SkillModifierType, float> dic = LeaderManager.Instance.GetTalent(TalentTypes.FEAST_OF_VITALITY, leaderType);
            float heal = dic[SkillModifierType.RANGE_HEAL_PERCENT];
            LeaderTalentValues values = new LeaderTalentValues();
            values.heal = heal;
            values.talent = passive;
            LeaderSpecialAttackEvent le = new LeaderSpecialAttackEvent(leader.gameObject, Vector3.zero, values);
            ReplayManager.Instance.AddEvent(le);
            new GameObject("feast of vitality").AddComponent<FeastOfVitality>().ActualAction(leader.gameObject, Vector3.zero, values);
        }
        if (passive == TalentTypes.FEAST_OF_SOULS)
        {
            Dictionary<SkillModifierType, float> dic = LeaderManager.Instance.GetTalent(TalentTypes.FEAST_OF_SOULS, leaderType);
            float cooldownreduce = dic[SkillModifierType.SPECIAL_COOLDOWN_REDUCE_VALUE];
            LeaderTalentValues values = new LeaderTalentValues();
            values.cooldown = cooldownreduce;
            values.talent = passive;
            LeaderSpecialAttackEvent le = new LeaderSpecialAttackEvent(leader.gameObject, Vector3.zero, values);
            ReplayManager.Instance.AddEvent(le);
            // The Feast of Souls effect is given this button, whose public ReduceCooldown lets it
            // shorten the running cooldown.
            FeastOfSouls ac = new GameObject("Feast of Souls").AddComponent<FeastOfSouls>();
            ac.skillButton = this;
            ac.ActualAction(leader.gameObject, Vector3.zero, values);
        }
    }

    /// <summary>
    /// Either arms or cancels targeting for BUCKSHOT, CURSED_SOIL and ZOMBIE_POWDER, or casts any
    /// other active talent immediately on the leader.
    /// </summary>
    public override void OnActivate()
    {
        // Ignored while disabled or after a retreat order.
        if (!m_Enabled || SquadManager.Instance.RetreatOrderGiven)
            return;

        //if leader dead tough luck
        if (LeaderManager.LeaderTypeToIndex(LeaderManager.Instance.Leader) < 0)
            return;

        // The leader is fetched again instead of using the one cached in Awake. The Unity bool
        // check below is false for a destroyed object.
        leader = SquadManager.Instance.GetLeader();
        if (leader)
        {
            Debug.Log(this + " GetLeader FOUND");
            string msg = string.Empty;
            // For these talents a press does not cast. It toggles a targeting mode, and the actual
            // cast happens in TouchRelease(GameObject).
            if (action == TalentTypes.BUCKSHOT || action == TalentTypes.CURSED_SOIL || action == TalentTypes.ZOMBIE_POWDER)
            {
                msg = Language.Get("Click where you want to cast power");
                GUIManager.Instance.ShowImportantMessage(ref msg);

                // The effect component is created once and reused by every later cast of this
                // button.
                if (!skill)
                {
                    switch (action)
                    {
                        case TalentTypes.CURSED_SOIL:
                            skill = new GameObject("Cursed Ground").AddComponent<CursedGround>();
                            break;
                        case TalentTypes.ZOMBIE_POWDER:
                            skill = new GameObject("Zombie Powder").AddComponent<ZombiePowder>();
                            break;
                        case TalentTypes.BUCKSHOT:
                            skill = new GameObject("Buckshot").AddComponent<Buckshot>();
                            break;
                        default:
                            break;

                    }

                }
                // A second press while targeting is armed cancels it: the handlers are
                // unsubscribed, the range is hidden, and no cooldown starts.
                if (IsActive)
                {
                    SetSelected(false);
                    TouchRelease();
                    SquadManager.Instance.m_LeaderUseSkill = false;
                    leader.HideSpecialRange();
                    return;
                }
                // Arming subscribes the press and release handlers. The IsActive check above keeps
                // them from being added twice.
                TouchPress();
                leader.ShowSpecialRange();
                // The indicator is scaled so its world size equals the talent's diameter. With a
                // lossy scale of 2 and range 5, the local scale is 0.5 × 5 × 2 = 5, which gives 10
                // world units, twice the range.
                Vector3 scale = leader.transform.lossyScale;
                scale = new Vector3(1 / scale.x, 1 / scale.y, 1 / scale.z) * leaderValuesForTalent.range * 2;
                leader.m_SpecialRangeIndicator.transform.localScale = scale;
                return;
            }


            //finaldamage = attackdamage * multiplier of damage based on power upgrades
            leaderValuesForTalent.finalDamage = (int)(leader.baseDamage * leaderValuesForTalent.damage);      
            // The talent is stamped into the values so the effect and the replay event know which
            // talent they carry.
            leaderValuesForTalent.talent = action;
            // IRONBEARD overwrites baseDamage, speedUp, range and hitpoints with its own talent
            // values. A missing key leaves TryGetValue's out value at 0, and the overwritten
            // fields stay that way for later casts.
            if (action == TalentTypes.IRONBEARD)
            {
                Dictionary<SkillModifierType, float> data = LeaderManager.Instance.GetTalent(TalentTypes.IRONBEARD, leader.unitType);
                if (data != null)
                {
                    data.TryGetValue(SkillModifierType.BASEDAMAGE_VALUE, out leaderValuesForTalent.baseDamage);
                    data.TryGetValue(SkillModifierType.SPEED_VALUE, out leaderValuesForTalent.speedUp);
                    data.TryGetValue(SkillModifierType.SPECIAL_RANGE_VALUE, out leaderValuesForTalent.range);
                    float hitpoints = 0;
                    data.TryGetValue(SkillModifierType.HITPOINTS_VALUE, out hitpoints);
                    leaderValuesForTalent.hitpoints = (int)hitpoints;
                }
            }

            //smash and trueshot needs targets
            if(action == TalentTypes.SMASH || action == TalentTypes.TRUE_SHOT)
            {
                // A cast needs a target that is a Building or a BaseSoldierAI. Without one, a
                // message is shown and the button is deselected, and no cooldown starts.
                Squad.TargetObjective targetObj = leader.GetSquad().GetTarget();
                if (targetObj == null || targetObj.TargetGameObject == null || (targetObj.TargetGameObject.GetComponent<Building>() == null && targetObj.TargetGameObject.GetComponent<BaseSoldierAI>() == null))
                {
                    msg = Language.Get("Don't waste this power use it when leader is near target", "");
                    GUIManager.Instance.ShowImportantMessage(ref msg);
                    SetSelected(false);
                    return;
                }
                // Even with a valid target, the leader must be in attack range. Otherwise the cast
                // is dropped without a cooldown.
                if (targetObj != null && targetObj.TargetGameObject != null && !leader.IsInAttackRange())
                {
                    msg = Language.Get("You need to throw khajit, not cookies!", "");
                    GUIManager.Instance.ShowImportantMessage(ref msg);
                    SetSelected(false);
                    return;
                }
            }

            // Recorded after the target checks above, so only a cast that goes ahead produces an
            // event.
            if (ReplayManager.Instance.IsRecording())
            {
                // Instant talents are recorded at Vector3.zero, because only targeted casts carry
                // a position.
                LeaderSpecialAttackEvent le = new LeaderSpecialAttackEvent(leader.gameObject, Vector3.zero, leaderValuesForTalent);
                ReplayManager.Instance.AddEvent(le);
            }

            leader.StartSpecialAttack();
            // Any talent not listed here leaves skill null. Such a cast runs no effect but still
            // starts the cooldown below.
            if (skill == null)
            {
                switch (action)
                {
                    case TalentTypes.SMASH:
                        skill = new GameObject("Smash").AddComponent<Smash>();
                        break;
                    case TalentTypes.STUN:
                        skill = new GameObject("Stun").AddComponent<Stun>();
                        break;
                    case TalentTypes.TRUE_SHOT:
                        skill = new GameObject("Trueshot").AddComponent<Trueshot>();
                        break;
                    case TalentTypes.GROGSHOT:
                        skill = new GameObject("Grogshot").AddComponent<Grogshot>();
                        break;
                    case TalentTypes.SHIELD_OTHERS:
                        skill = new GameObject("Shield Others").AddComponent<ShieldOthers>();
                        break;
                    case TalentTypes.FRUIT_BASKET:
                        skill = new GameObject("Fruit Basket").AddComponent<FruitBasket>();
                        break;
                    case TalentTypes.IRONBEARD:
                        skill = new GameObject("Ironbeard").AddComponent<Ironbeard>();
                        break;
                    default:
                        break;

                }

            }
            if (skill != null)
            {               
                    skill.ActualAction(leader.gameObject, Vector3.zero, leaderValuesForTalent);                
            }
            SetSelected(false);
            //start coldown if target was found
            StartCoolDown(m_CoolDownTime);


        
        }
    }

    /// <summary>
    /// Subtracts directly from the remaining cooldown with no clamp here. For example, 3 seconds
    /// left minus 5 gives -2.
    /// </summary>
    public void ReduceCooldown(float val)
    {
        m_CoolDown -= val;
    }

    /// <summary>
    /// The TouchManager events are reached through the type rather than an instance. If targeting
    /// is still armed, the handlers are removed so they don't keep pointing at a destroyed button.
    /// </summary>
    protected override void OnDestroy()
    {
        if (IsActive)
        {
            TouchRelease();
        }
        base.OnDestroy();
    }

    /// <summary>
    /// Arms targeting. The method groups bind to the overloads that take a GameObject, which match
    /// the event signatures.
    /// </summary>
    void TouchPress()
    {
        IsActive = true;
        SquadManager.Instance.m_LeaderUseSkill = true;
        TouchManager.onPress += TouchPress;
        TouchManager.onRelease += TouchRelease;
    }

    /// <summary>
    /// Disarms targeting. m_LeaderUseSkill is reset only on the cancel path in OnActivate, not
    /// here.
    /// </summary>
    void TouchRelease()
    {
        IsActive = false;
        TouchManager.onPress -= TouchPress;
        TouchManager.onRelease -= TouchRelease;
    }

    /// <summary>
    /// Touch on press callback
    /// </summary>
    /// <param name="touch"> touched object</param>
    void TouchPress(GameObject touch)
    {
        // m_leftClick makes repeated presses before a release select and start the reference-plane
        // coroutine only once.
        if (!m_leftClick)
        {
            // These SquadManager flags are raised for the whole touch and cleared at the start of
            // the release handler.
            SquadManager.Instance.m_bIgnoreRelease = true;
            SquadManager.Instance.cancelTouch = true;

            SetSelected(true);
            // The reference plane is drawn with the talent's area, not its cast range.
            m_Range = leaderValuesForTalent.area;

            StartCoroutine(UpdateReferencePlane(ReferenceColor));

            m_leftClick = true;
        }
    }

    /// <summary>
    /// Completes a targeted cast. It measures from the leader to the released ground point, casts
    /// only when that distance is strictly below the range, and always disarms at the end.
    /// </summary>
    void TouchRelease(GameObject touch)
    {
        SquadManager.Instance.cancelTouch = false;
        SquadManager.Instance.m_bIgnoreRelease = false;
        // Touch handling
        Vector3 position = TouchManager.Instance.HitPointOnRelease;

        // The hit point is passed through ToolKit.DropToGround with 10f before the distance is
        // measured.
        ToolKit.DropToGround(ref position, 10f);

        m_leftClick = false;

        leader = SquadManager.Instance.GetLeader();
        if (leader)
        {
            // Calculate target distance
            float distance = (leader.transform.position - position).magnitude;
            Debug.LogWarning(action + " AttackLeader IN RANGE" + leader.unitType);
            // Damage is the leader's base damage times the talent multiplier, truncated. For
            // example, 25 × 1.5 = 37.5 gives 37.
            leaderValuesForTalent.finalDamage = (int)(leader.baseDamage * leaderValuesForTalent.damage);
            string msg = string.Empty;
            // The comparison is strict, so with range 8 a point exactly 8 away is rejected.
            if (distance < leaderValuesForTalent.range)
            {
                leader.StartSpecialAttack();
                if (ReplayManager.Instance.IsRecording())
                {
                    // Targeted casts record the actual ground point so a replay can reproduce the
                    // placement.
                    LeaderSpecialAttackEvent le = new LeaderSpecialAttackEvent(leader.gameObject, position, leaderValuesForTalent);
                    ReplayManager.Instance.AddEvent(le);
                }

                if (skill)
                {
                    skill.ActualAction(leader.cachedGameObject, position, leaderValuesForTalent);
                }
            }
            else
            {
                msg = Language.Get("You need to throw khajit, not cookies!", "");
                GUIManager.Instance.ShowImportantMessage(ref msg);
            }

            SetSelected(false);
            //start cool down only if in attack range
            if (distance < leaderValuesForTalent.range)
            {
                StartCoolDown(m_CoolDownTime);
            }
            leader.HideSpecialRange();
        }
        // Targeting is disarmed even when no leader is found, so the handlers never stay
        // subscribed after a release.
        TouchRelease();
        SetSelected(false);
    }
    /// <summary>
    /// The active talent. NORMAL means there is nothing to cast.
    /// </summary>
    TalentTypes action = TalentTypes.NORMAL;
    TalentTypes passive = TalentTypes.NORMAL;
    /// <summary>
    /// This is true between a handled press and its release.
    /// </summary>
    bool m_leftClick;
    Transform mTransform;
    UnitTypes leaderType;
    /// <summary>
    /// The effect component is created lazily on the first cast and then reused.
    /// </summary>
    TalentEffectBase skill;
    SquadMemberAI leader;
    Vector3 selectedpos;

    /// <summary>
    /// One set of talent values is kept on the button. Each cast rewrites finalDamage and talent
    /// before passing it on, and IRONBEARD changes persist.
    /// </summary>
    LeaderTalentValues leaderValuesForTalent = new LeaderTalentValues();

}
