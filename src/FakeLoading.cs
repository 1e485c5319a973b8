/*
 * Shows a loading percentage on the attached UILabel. It first counts from 0 to 5 percent in
 * random steps of 0.2 to 0.5 seconds. It then loads build scene index 1 asynchronously and drives
 * the label from the load progress.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class FakeLoading : MonoBehaviour
{
    UILabel label;
    int oran;

    IEnumerator Start()
    {
        oran = 0;
        label = GetComponent<UILabel>();
		label.text = oran.ToPercent();
        while (oran < 5)
        {
            yield return new WaitForSeconds(Random.Range(0.2f, 0.5f));
            oran++;
			label.text = oran.ToPercent();
        }

        StartCoroutine(AsynchronousLoad(1));
    }

    IEnumerator AsynchronousLoad(int scene)
    {
        yield return null;

        AsyncOperation ao = SceneManager.LoadSceneAsync(scene);
        ao.allowSceneActivation = true;

        while (!ao.isDone)
        {
            // Unity reports load progress only up to 0.9 before activation, so dividing by 0.9
            // maps it onto 0 to 1; for example, 0.45 becomes 0.5 and is shown as 50.
            float progress = Mathf.Clamp01(ao.progress / 0.9f);
            int progressPercent = Mathf.CeilToInt(progress * 100);
            // The shown value only ever rises.
            if (oran < progressPercent)
            {
                oran = progressPercent;
            }
            // Above 0.85 raw progress, which is already about 95 percent, the label is pinned at
            // 99 until the load completes.
            if (ao.progress > 0.85f)
            {
                oran = 99;
            }
			label.text = oran.ToPercent();
            yield return null;
        }
    }
}
