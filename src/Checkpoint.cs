/*
 * Marks a point on the course that the avatar reaches by crossing its trigger box. Each checkpoint
 * registers with CheckpointManager in Awake, and its links to neighbouring and sub checkpoints
 * start out null. Checkpoints that are not subcheckpoints spawn a hidden confetti effect in Start.
 * When the avatar's hips enter, the manager is told, the flag animation opens and the confetti
 * plays once.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]

public class Checkpoint : MonoBehaviour
{
    public Checkpoint PreviousCheckpoint { get; set; }
    public Checkpoint NextCheckpoint { get; set; }
    public Checkpoint ParentCheckpoint { get; set; }
    public Checkpoint FirstSubcheckpoint { get; set; }
    public bool IsSubcheckpoint;
    public bool ShouldPlaySound;

    private CheckpointManager _checkpointManager;
    private Animator _flagAnimator;
    private ParticleSystem _checkpointConfettiVFX;
    private bool _confettiPlayed = false;

    /// <summary>
    /// Offset from the checkpoint to the confetti: 0.43 up and 2.2 along negative z.
    /// </summary>
    private static readonly Vector3 CONFETTI_DELTA = new Vector3(0, 0.43f, -2.2f);
    static int OpenTriggerId = Animator.StringToHash("Open");

    void Awake()
    {
        // Init checkpoint
        PreviousCheckpoint = null;
        NextCheckpoint = null;
        ParentCheckpoint = null;
        FirstSubcheckpoint = null;
        _flagAnimator = gameObject.GetComponent<Animator>();

        // Get checkpoint manager singleton instance
        _checkpointManager = CheckpointManager.Instance;
        _checkpointManager.RegisterCheckpoint(this);
    }

    void Start()
    {
        // Get confetti
        if (IsSubcheckpoint)
        {
            return;
        }

        // The confetti prefab depends on the selected course theme, and the instance stays
        // inactive until the first entry.
        GameObject confetti = null;
        if (CourseGeneratorManager.Instance.SelectedTheme == CourseGeneratorManager.Theme.Forest)
        {
            confetti = Instantiate(GameManager.Instance.CheckpointConfettiForest) as GameObject;
        }
        else
        {
            confetti = Instantiate(GameManager.Instance.CheckpointConfetti) as GameObject;
        }
        _checkpointConfettiVFX = confetti.GetComponent<ParticleSystem>();
        confetti.transform.position = transform.position + CONFETTI_DELTA;
        confetti.SetActive(false);

    }

    //Catch the character when it entered.
    public void OnTriggerEnter(Collider hit)
    {
        // A null collider is also accepted, so the checkpoint can be entered by calling this
        // directly. The manager is notified on every entry, but the confetti plays only the first
        // time and only if the flag has an Animator.
        if (hit == null || (hit.gameObject.layer == Impact.AvatarLayer && hit.CompareTag("Hips")))
        {
            CheckpointManager.Instance.CheckpointEntered(this);

            if (_flagAnimator)
            {
                _flagAnimator.SetTrigger(OpenTriggerId);

                if (!_confettiPlayed)
                {
                    _checkpointConfettiVFX.gameObject.SetActive(true);
                    _checkpointConfettiVFX.Play();
                    _confettiPlayed = true;
                }
            }
        }
    }
}
