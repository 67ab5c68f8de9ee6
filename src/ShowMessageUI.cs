/*
 * Shows a text message with the Intro animation for one second, plays Outro, then hides its
 * GameObject after outroPeriod seconds. While a message is showing, further ShowMessage calls are
 * dropped rather than queued.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace ZenroTia
{
    public class ShowMessageUI : MonoBehaviour
    {
        public TextMeshPro textMesh;
        public Animator    animator;

        public float       outroPeriod = 0.3f;

        const string       IntroAnimationName = "Intro";
        const string       OutroAnimationName = "Outro";
        const float        showMessagePeriod  = 1f;
      
        [System.NonSerialized] public bool isShowing = false;


        public void ShowMessage(string text)
        {
            if (!isShowing)
            {
                // The object is activated before StartCoroutine, since a coroutine cannot start on
                // an inactive GameObject.
                gameObject.SetActive(true);
                StartCoroutine(showMessageRoutine(text));
            }
        }

        IEnumerator showMessageRoutine(string text)
        {
            isShowing = true;

            animator.Play(IntroAnimationName);
            textMesh.SetText(text);

            yield return new WaitForSeconds(showMessagePeriod);

            animator.Play(OutroAnimationName);

            yield return new WaitForSeconds(outroPeriod);
            
            isShowing = false;
            this.gameObject.SetActive(false);
        }
    }
}
