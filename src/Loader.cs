/*
 * Drives a loading-curtain animation. Open and Close set animator triggers and play sounds, and
 * Close runs its callback once the close sound has played. IsClosed starts true, so Close does
 * nothing until Open has run.
 */
using UnityEngine;

public class Loader : MonoBehaviour
{
    public Animator animator;

    static System.Action pendingAction;

    public GameObject content;
    public AudioClip sndClose;

    public bool IsClosed { get; private set; }

    void Awake()
    {
        IsClosed = true;
        content.SetActive(true);
    }

    public void Close(System.Action onClosed)
    {
        if (IsClosed)
            return;

        IsClosed = true;
        Sound.Play("loader-close");
        animator.SetTrigger("close");
        StartCoroutine(CR_DelayedAction(onClosed, sndClose.length));
    }

    System.Collections.IEnumerator CR_DelayedAction(System.Action action, float delay)
    {
        // The delay is counted in real time, so Time.timeScale does not affect it and the callback
        // still fires while the game is paused.
        yield return new WaitForEndOfFrame();
        yield return new WaitForSecondsRealtime(delay);
        action.Invoke();
    }

    public void IdleClosed()
    {
        animator.SetTrigger("idleClosed");
    }

    public void Open()
    {
        IsClosed = false;
        animator.SetTrigger("open");
        StartCoroutine(CR_DelayedAction(() => Sound.Play("loader-open"), 0.1f));
        Sound.Play("loader-ready");
    }
}
