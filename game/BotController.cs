/*
 * Drives an enemy bot that chases the player on a NavMesh, attacks, fetches weapons from spawn
 * points and can be stunned or killed. Update re-picks a state every 0.5–1.5 s through
 * SelectBehaviour, and runs StateManager every frame while the bot is active. StateManager acts on
 * the current state and can switch states itself. SetState applies each state's side effects: the
 * animator integer, stopping or resuming the agent, and the material. The bot adds itself to
 * GameController.botNum in Start and takes itself off when it dies or leaves the NavMesh.
 */
using UnityEngine;
using System;
using UnityEngine.AI;

public class BotController : MonoBehaviour
{
    Transform player;
    /// <summary>
    /// Horizontal offset added to the player's position as the chase destination. Each of X and Z
    /// falls in [-3, 3], and SetRandomValues re-rolls it.
    /// </summary>
    Vector3 playerOffset;
    NavMeshAgent agent;

    public enum BotState
    {
        RunToPlayer, AttackPlayer, Panic, RunToWeapon, Stunned
    }

    public BotState state;
    /// <summary>
    /// Time.time at which the stun ends. The bot counts as stunned while this is greater than
    /// Time.time.
    /// </summary>
    float StunTimer;
    public bool isActive = true;
    public WeaponController weapons;
    public float RayRange = 15f;
    public LayerMask NotSolid;
    public Animator animator;
    /// <summary>
    /// Hash of the animator integer "Param". SetState writes 1 for running, 2 for shooting
    /// PhysicalBullets, 3 for throwable or melee attacks and 4 for Stunned.
    /// </summary>
    int AnimatorId;
    public GameObject BotRagDoll;
    public GameObject[] DeadBodyParts;
    public GameObject sndDeath;
    public int a;
    GameController gm;
    public Renderer Mrenderer;
    public Material Red;
    public Material Gray;
    /// <summary>
    /// Index into LevelController.WeaponSpawnPoints. The value -100 means no weapon has been chosen
    /// yet.
    /// </summary>
    int NearestWeaponID = -100;

    void Start()
    {
        gm = FindObjectOfType<GameController>();
        state = BotState.RunToPlayer;

        AnimatorId = Animator.StringToHash("Param");
        // Registers this bot in the bot count, which Death and the off-NavMesh branch decrement
        // again.
        GameObject.Find("GameController").GetComponent<GameController>().botNum++;
       
        player = GameObject.Find("FPSController").transform;
        agent = GetComponent<NavMeshAgent>();
        playerOffset = Vector3.zero;
    }

    /// <summary>
    /// Runs on every behaviour re-pick, even when the state is unchanged, so its side effects
    /// repeat. Panic has no side effects. Stop is guarded by isActiveAndEnabled, but Resume is not.
    /// </summary>
    void SetState(BotState newState)
    {
        state = newState;
        switch (state)
        {
            case BotState.RunToPlayer:
                animator.SetInteger(AnimatorId, 1);
                agent.Resume();
                break;
            case BotState.AttackPlayer:
                // Bullet weapons make the bot stand still to shoot, while throwable and melee
                // weapons keep the agent moving. Any other weapon type changes neither the
                // animator nor the agent.
                switch (weapons.weapons[weapons.currentWeaponId].weaponType)
                {
                    case Weapon.WeaponType.PhysicalBullets:
                        animator.SetInteger(AnimatorId, 2);
                        if (agent.isActiveAndEnabled)
                        {
                            agent.Stop();
                        }
                        break;
                    case Weapon.WeaponType.throwable:
                    case Weapon.WeaponType.melee:
                        agent.Resume();
                        animator.SetInteger(AnimatorId, 3);
                        break;
                }
                break;
            case BotState.RunToWeapon:
                animator.SetInteger(AnimatorId, 1);
                agent.Resume();
                break;
            case BotState.Panic:
                break;
            case BotState.Stunned:
                Mrenderer.sharedMaterial = Gray;
                if (agent.isActiveAndEnabled)
                {
                    agent.Stop();
                }
                animator.SetInteger(AnimatorId, 4);
                break;
        }
    }

    /// <summary>
    /// Checks in priority order: stun, then distance over 30, then a melee weapon, then line of
    /// sight. With a melee weapon whose id is 20, a distance of 15 gives RunToWeapon and 10 gives
    /// RunToPlayer. With any melee weapon, a distance of 3 gives AttackPlayer. dist is the value
    /// from the previous frame, and it is zero on the very first call.
    /// </summary>
    void SelectBehaviour()
    {
        if (StunTimer > Time.time)
        {
            SetState(BotState.Stunned);
        }
        else if (dist > 30f)
        {
            // An empty magazine or weapon id 20 sends a distant bot for a new weapon.
            if (weapons.weapons[weapons.currentWeaponId].bulletsInMag <= 0 || weapons.currentWeaponId==20)
            {
                SetState(BotState.RunToWeapon);
            }
            else
            {
                SetState(BotState.RunToPlayer);
            }
        }
        else if(weapons.weapons[weapons.currentWeaponId].weaponType == Weapon.WeaponType.melee)
        {
            if (weapons.currentWeaponId == 20 && dist > 12f)
            {
                SetState(BotState.RunToWeapon);
            }
            else if (dist < 4f)
            {
                SetState(BotState.AttackPlayer);
            }
            else
            {
                SetState(BotState.RunToPlayer);
            }
        }
        else if(CanSeePlayer())
        {
            SetState(BotState.AttackPlayer);
        }
        else
        {
            SetState(BotState.RunToPlayer);
        }
    }

    void SetRandomValues()
    {
        float range = 3f;
        playerOffset = new Vector3(UnityEngine.Random.Range(-1f, 1f) * range, 0f, UnityEngine.Random.Range(-1f, 1f) * range);
    }

    /// <summary>
    /// Per-frame work for the current state. Transitions made here take effect immediately instead
    /// of waiting for the next SelectBehaviour.
    /// </summary>
    void StateManager()
    {
        switch (state)
        {
            case BotState.RunToPlayer:
                // bot bude mat v BOTio ideal distance rozkaz runto cloveku
                if (agent.isActiveAndEnabled)
                {
                    if (agent.isOnNavMesh)
                    {
                        // The destination is recomputed every frame, so it follows the player's
                        // movement.
                        agent.SetDestination(player.position + playerOffset);
                    }
                    else
                    {
                        // A bot that has left the NavMesh cannot path, so it is removed and
                        // counted off like a dead one.
                        LevelController.instance.BotDies(this.gameObject);
                        gm.botNum--;
                        Destroy(this.gameObject);
                    }
                }

                // A bullet weapon switches to attacking once the player is within 30 and visible.
                // Independently, anything closer than 3 also triggers an attack, so SetState may
                // run twice in one frame.
                if (weapons.weapons[weapons.currentWeaponId].weaponType == Weapon.WeaponType.PhysicalBullets && dist < 30 && CanSeePlayer())
                {
                    SetState(BotState.AttackPlayer);
                }
                // ak je clovek blizsi ako 3m, prepnem stav na attack
                if (dist < 3f)
                {
                    SetState(BotState.AttackPlayer);
                }
                break;
            case BotState.RunToWeapon:
                // An unset or out-of-range index triggers FindNearestWeapon, and the chosen point
                // is used from the next frame. Pickup happens within a squared distance of 3,
                // which is about 1.73 units. The state itself is left for SelectBehaviour to
                // change.
                int wpc = LevelController.instance.WeaponSpawnPoints.Count;
                if (wpc > 0)
                {
                    if (NearestWeaponID >= 0)
                    {
                        if (NearestWeaponID < wpc)
                        {
                            agent.SetDestination(LevelController.instance.WeaponSpawnPoints[NearestWeaponID].transform.position);
                            Vector3 diff = this.transform.position - LevelController.instance.WeaponSpawnPoints[NearestWeaponID].transform.position;
                            if (diff.sqrMagnitude < 3)
                            {
                                LevelController.instance.WeaponSpawnPoints[NearestWeaponID].GetComponent<PickUpWeapon>().BotPickUpWeapon(weapons);
                            }
                        }
                        else
                        {
                            FindNearestWeapon();
                        }
                    }
                    else
                    {
                        FindNearestWeapon();
                    }
                }
                break;

            case BotState.AttackPlayer:
                // LookAt may tilt the bot toward the player. Rebuilding the rotation from the yaw
                // alone keeps it upright.
                transform.LookAt(player.position);
                if (weapons.weapons[weapons.currentWeaponId].weaponType != Weapon.WeaponType.melee)
                {
                    weapons.Fire();
                }
                float t = transform.rotation.eulerAngles.y;
                transform.rotation = Quaternion.Euler(new Vector3(0, t, 0));

                if (CanSeePlayer() == false)
                {
                    SetState(BotState.RunToPlayer);
                    agent.Resume();
                }
                break;
            case BotState.Panic:
                break;
            case BotState.Stunned:
                // When the stun expires, the bot restores the red material and re-picks its
                // behaviour at once instead of waiting for BehaviourTimer.
                if (StunTimer < Time.time)
                {
                    Mrenderer.sharedMaterial = Red;
                    SelectBehaviour();
                }
                break;
        }
    }
    float BehaviourTimer;
    /// <summary>
    /// SelectBehaviour runs even when isActive is false. Only StateManager and the empty-magazine
    /// check are gated by it.
    /// </summary>
    void Update()
    {
        if (BehaviourTimer < Time.time)
        {
            BehaviourTimer = Time.time + UnityEngine.Random.Range(0.5f, 1.5f);
            SetRandomValues();
            SelectBehaviour();
        }
        dist = Vector3.Distance(this.transform.position, player.position);
        if (isActive)
        {
            StateManager();
            // Checked every frame, so an empty weapon is swapped for weapon zero as soon as it
            // runs dry.
            if (weapons.weapons[weapons.currentWeaponId].bulletsInMag <= 0)
            {
                weapons.ChangeWeaponToZERO();
            }
        }
    }

    /// <summary>
    /// Linear search for the spawn point with the smallest squared distance. On a tie, the first
    /// one found is kept. An empty list leaves the index at -100.
    /// </summary>
    void FindNearestWeapon()
    {
        float min = 100000000f;
        NearestWeaponID = -100;
        float f;
        for (int i = 0; i < LevelController.instance.WeaponSpawnPoints.Count; i++)
        {
            f = (this.transform.position - LevelController.instance.WeaponSpawnPoints[i].transform.position).sqrMagnitude;
            if (f < min)
            {
                NearestWeaponID = i;
                min = f;
            }
        }
    }

    float dist;

    /// <summary>
    /// A second stun while the bot is already stunned kills it and scores a melee kill. Otherwise
    /// the bot turns gray, drops its weapon 3 units ahead unless it is unarmed or holds id 20, and
    /// switches to weapon zero.
    /// </summary>
    public void Stun(float amount)
    {
        if (state == BotState.Stunned)
        {
            GameController.instance.EarnScoreForKill(GameController.KillType.melee);
            Death();
        }
        else
        {
            Mrenderer.sharedMaterial = Gray;
            StunTimer = Time.time + amount;
            SetState(BotState.Stunned);
            if (weapons.isUnarmed == false && weapons.currentWeaponId != 20)
            {
                LevelController.instance.SpawnNewWeapon(weapons.currentWeaponId, weapons.weapons[weapons.currentWeaponId].bulletsInMag, this.transform.position + this.transform.forward * 3);
            }
            weapons.ChangeWeaponToZERO();
        }
    }

    /// <summary>
    /// Layer bit masks: 1 &lt;&lt; 8 selects layer 8 and 1 &lt;&lt; 10 selects layer 10. bullet
    /// reuses the layer-8 mask.
    /// </summary>
    private static LayerMask playerlayer = 1 << 8;
    private static LayerMask envi = 1 << 10;
    public static LayerMask bullet = playerlayer;

    public void Death()
    {
        // Random.Range with ints excludes the upper bound, so values 2, 3 and 4 pass. The scream
        // plays on 3 of 5 deaths.
        if (UnityEngine.Random.Range(0, 5) > 1)
        {
            GameObject deathSound = Instantiate(sndDeath, this.transform.position, Quaternion.Euler(Vector3.zero));
            deathSound.GetComponent<AudioSource>().volume = LANRIDORScripts.MenuManager.soundValue;
            UnityEngine.Debug.LogError("ddddddddiiiiiiiiiiiiiiiieeee scream");
        }
        if (weapons.isUnarmed == false && weapons.currentWeaponId != 20)
        {
            LevelController.instance.SpawnNewWeapon(weapons.currentWeaponId, weapons.weapons[weapons.currentWeaponId].bulletsInMag, this.transform.position + this.transform.forward * 3);
        }
        LevelController.instance.BotDies(this.gameObject);
        GameObject.Find("GameController").GetComponent<GameController>().botNum--;
        isActive = false;
        // Unity's Destroy takes effect at the end of the frame, so the rest of Death still runs on
        // this object.
        DeathAction();

        if (agent.isActiveAndEnabled)
        {
            agent.Stop();
        }
        // Body parts are reparented under the level before this object is deactivated. This keeps
        // them active, and each one gets a random impulse of up to 1 per axis before being
        // destroyed after 5 seconds.
        if (gameObject.activeSelf)
        {
            for (int i = 0; i < DeadBodyParts.Length; i++)
            {
                DeadBodyParts[i].SetActive(true);
                DeadBodyParts[i].transform.SetParent(LevelController.instance.transform);
                DeadBodyParts[i].GetComponent<Rigidbody>().AddForce(new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)) * 1f, ForceMode.Impulse);
                Destroy(DeadBodyParts[i], 5f);
            }
        }
        gameObject.SetActive(false);
    }

    void DeathAction()
    {

        UnityEngine.Debug.LogWarning("kill bot");
        UnityEngine.Debug.LogWarning("delete bot");
        Destroy(this.gameObject);

    }

    /// <summary>
    /// A player within 90° of forward and within 10 units is seen without a raycast. Between those
    /// limits and 115°, or farther than 10 units, a raycast of RayRange against the NotSolid mask
    /// must hit the player object first. For example, a player at 100° and 8 units needs the
    /// raycast.
    /// </summary>
    bool CanSeePlayer()
    {
        Vector3 player_diff = player.transform.position - this.transform.position;

        // Hrac je v prednej pologuli otoceni, bot ho vidi
        if (Vector3.Angle(player_diff, this.transform.forward) < 90 && Vector3.Distance(this.transform.position, player.transform.position) <= 10)
        {
            return true;
        }
        else if (Vector3.Angle(player_diff, this.transform.forward) < 115)
        {
            RaycastHit hit;
            if (Physics.Raycast(this.transform.position, player_diff, out hit, RayRange, NotSolid))
            {
                if (hit.collider.gameObject == player.gameObject)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        return false;
    }
}
