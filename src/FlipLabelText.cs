/*
 * Shows the localized entries of texts one after another on a label. OnEnable shows the first
 * entry and starts the Flip coroutine. Flip swaps in each later entry while the object is squashed
 * horizontally.
 */
using System.Collections;
using UnityEngine;
public class FlipLabelText : MonoBehaviour
{
    [SerializeField]
    private UILabel label;
    [SerializeField]
    private string[] texts = new string[2];
    
    Vector3 toScale = new Vector3(.1f, 1, 1);

    void OnEnable()
    {
        transform.localScale = Vector3.one;
        StopCoroutine(Flip());

        // An empty array or an empty first key leaves the label untouched and starts no flipping.
        if (texts.Length > 0 && !string.IsNullOrEmpty(texts[0]))
        {
            label.text = Custom.GetLocalizeStr(texts[0], string.Empty);
            StartCoroutine(Flip());
        }
    }

    IEnumerator Flip()
    {
        // Starts at index 1 because OnEnable already showed entry 0; two entries give one flip.
        for(int j = 1; j < texts.Length; j++)
        {
            yield return Yielders.Get(2f);
            // Shrinks x to 0.1 over 0.2 s and waits the same time, so the text swap happens while
            // the label is at its narrowest.
            TweenScale.Begin(this.gameObject, .2f, toScale);
            yield return Yielders.Get(.2f);

            label.text = Custom.GetLocalizeStr(texts[j], string.Empty);

            TweenScale.Begin(this.gameObject, .2f, Vector3.one);
        }
        AudioController.Instance.Flip(true);
    }

    private void OnDisable()
    {
        // Restores full scale so an interrupted tween does not leave the label squashed on the
        // next enable.
        transform.localScale = Vector3.one;
    }
}
