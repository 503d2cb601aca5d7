using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays its "trigger" animation, waits for it, plays "finish", waits for it, then destroys itself.
/// </summary>
public class ObjectEntity : MonoBehaviour
{
    Animator anim;

    private void Start()
    {
        anim = GetComponent<Animator>();
    }

    public virtual void TriggerAnim()
    {
        anim.SetTrigger("trigger");
        StartCoroutine(animDelay());

    }

    public void DestroyObj()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// The 0.3 s wait lets the Animator enter the triggered state before layer 0's clip is read. If
    /// no clip is playing there, the [0] index throws.
    /// </summary>
    private IEnumerator animDelay()
    {
        //short delay before reading the current animation
        yield return new WaitForSeconds(0.3f);

        //get the current animation
        AnimationClip currAnim = anim.GetCurrentAnimatorClipInfo(0)[0].clip;

        //wait for the animation to end
        yield return new WaitForSeconds(currAnim.length);

        //go into finish animation
        anim.SetTrigger("finish");

        //wait for the finish animation to end, read as the first one was
        yield return new WaitForSeconds(0.3f);
        currAnim = anim.GetCurrentAnimatorClipInfo(0)[0].clip;
        yield return new WaitForSeconds(currAnim.length);

        //destroy object
        DestroyObj();

        yield return 0;
    }
}
