/*
 * Sets up an AI-controlled wrestler. Init copies the base stats, picks the AI stats entry for the
 * saved difficulty, and builds a child object whose second Animator runs that entry's controller
 * as a state machine. The wrestler and its children are moved to a layer taken from the player
 * number. Attack points, hitboxes and the state behaviours then get this brain, the visual
 * animator and movement components. Init relies on Awake having already filled animator.
 */
using UnityEngine;

public class AIBrain : MonoBehaviour
{
    public Wrestler wrestlerData;
    public WrestlerStats currentStats;
    public WrestlerAIStats currentAIStats;
    public WrestlerState currentState;
    public RoffoMode currentRoffo;
    public MoveDirection moveDirection;
    public WrestlerAction currentAction;
    public HitboxType attackType;
    public PlayerNumber playerNumber;
    public bool dead;
    public Animator stateMachine;
    public Animator animator;
    public GameObject opponent;

    public int layer;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }
    public void Init(Wrestler wrestlerData, PlayerNumber playerNumber, GameObject opponent)
    {
        this.wrestlerData = wrestlerData;
        this.playerNumber = playerNumber;
        this.opponent = opponent;

        GameObject sm = new GameObject("AIBrain");
        sm.transform.SetParent(transform);
        stateMachine = sm.AddComponent<Animator>();

        // Stats are copied field by field into a new instance, so changes to currentStats during
        // play leave wrestlerData.Stats untouched.
        currentStats = new WrestlerStats();
        currentStats.health = wrestlerData.Stats.health;
        currentStats.power = wrestlerData.Stats.power;
        currentStats.speed = wrestlerData.Stats.speed;
        currentStats.stamina = wrestlerData.Stats.stamina;

        // The first entry matching the configured difficulty wins; with no match, currentAIStats
        // keeps whatever value it had.
        for (int i = 0; i < wrestlerData.AIStats.Count; i++)
        {
            if (wrestlerData.AIStats[i].difficultyMode == SaveManager.Instance.SaveData.config.difficultyMode)
            {
                currentAIStats = wrestlerData.AIStats[i];
                break;
            }
        }

        // The controller must be assigned before the GetBehaviour calls below, since the
        // behaviours come from it.
        stateMachine.runtimeAnimatorController = currentAIStats.controller;

        // The enum's integer value is used directly as the layer index.
        layer = (int)playerNumber;

        gameObject.layer = layer;

        // Passing true includes inactive children, unlike the AttackPoint and Hitbox lookups
        // below, which find only active ones.
        Transform[] allTransforms = GetComponentsInChildren<Transform>(true);

        for (int i = 0; i < allTransforms.Length; i++)
        {
            allTransforms[i].gameObject.layer = layer;
        }

        AttackPoint[] attackPoints = GetComponentsInChildren<AttackPoint>();
        foreach (AttackPoint point in attackPoints)
        {
            point.Init(stateMachine.GetBehaviour<AttackState>());
        }
        Hitbox[] hitboxes = GetComponentsInChildren<Hitbox>();
        foreach (Hitbox hitbox in hitboxes)
        {
            hitbox.Init(stateMachine.GetBehaviour<HitState>());
        }

        stateMachine.GetBehaviour<IdleState>().Init(gameObject, animator, this, GetComponent<AIState>());
        stateMachine.GetBehaviour<AttackState>().Init(gameObject, animator, this, GetComponent<AIState>());
        stateMachine.GetBehaviour<ChaseState>().Init(GetComponent<CharacterController>(), transform, animator, this);
        stateMachine.GetBehaviour<HitState>().Init(gameObject, animator, this);
        stateMachine.GetBehaviour<RetreatState>().Init(GetComponent<CharacterController>(), transform, animator, this, GetComponent<AIState>());
    }


}
