/*
 * Waiting indicator. After Play, fixed steps accumulate time, and once more than two seconds have
 * passed the panel is shown and the animator's start trigger fires, only once while the panel
 * stays active. Stop hides the panel, halts the animator and ends counting, and Play restarts the
 * count from zero.
 */
using MJCommon;
using UnityEngine;
using UnityEngine.Events;

public class PopupWaitReceiveController : MonoBehaviour
{
    private const float timeOut = 2.0f;
    public GameObject panel;
    private Animator animator;
    public UnityAction overWaitReceiveCallback;
    private float time = 0;
    private bool isPlay = false;
    void Awake()
    {
        animator = gameObject.GetComponent<Animator>();
    }
    void FixedUpdate()
    {
        if (isPlay)
        {
            if (!panel.activeInHierarchy && time > timeOut)
            {
                panel.SetActive(true);
                animator.SetTrigger("start");
            }
            time += Time.fixedDeltaTime;
        }
    }
    public void Play()
    {
        isPlay = true;
        time = 0;
    }
    public void Stop()
    {
        isPlay = false;
        panel.SetActive(false);
        animator.Stop();
    }
}
