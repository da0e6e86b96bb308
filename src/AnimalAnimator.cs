/*
 * Feeds the player's engine speed into the sibling Animator's "Speed_f" parameter every frame, and
 * holds handlers that map the game's finish result and the player's states to animation triggers.
 * The player reference is filled in during editor validation from a parent PlayerCharacter when
 * left empty. The Animator is fetched in Awake, so Update needs both references present.
 */
using UnityEngine;
using Zenject;
using UniRx;

public class AnimalAnimator : MonoBehaviour
{
    private Animator animator;
    [SerializeField]
    private PlayerCharacter player;

    [Inject]
    private GamePlayManager manager;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    void Start()
    {

    }

    private void OnManagerStateChange(GamePlayManager.State newState)
    {
        if (newState == GamePlayManager.State.Finish)
        {
            if (manager.FinishedState == GamePlayManager.FinishState.PlayerWon)
            {
                animator.SetTrigger("win");
            }
            else
            {
                animator.SetTrigger("lose");
            }
        }
    }

    private void OnPlayerStateChange(PlayerCharacter.State newState)
    {
        switch (newState)
        {
            case PlayerCharacter.State.Idle:
                animator.SetTrigger("idle");
                break;
            case PlayerCharacter.State.Crashing:
                animator.SetTrigger("die");
                break;
        }
    }

    void Update()
    {
        animator.SetFloat("Speed_f", player.PlayerCore.CurrentSpeed);
    }

    void OnValidate()
    {
        if (player == null)
        {
            player = GetComponentInParent<PlayerCharacter>();
        }
    }
}
