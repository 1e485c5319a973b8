/*
 * Binds one list row to the YeniOyun ad held by its parent list node. It shows the ad's name and
 * banner and hands the ad to the child NewGameButton; rows without an ad hide themselves.
 */
using UnityEngine;

public class NewGameNode : MonoBehaviour
{
    [SerializeField]UILabel title;
    [SerializeField]UITexture image;
    UIGrid grid;

    void Awake()
    {
        // Cached once; it can be null when no ancestor grid exists, and OnEnable checks for that.
        grid = GetComponentInParent<UIGrid>();
    }

    void OnEnable()
    {
        CreatedListNode mainNode = GetComponentInParent<CreatedListNode>();
        YeniOyun ad = mainNode.GetObject() as YeniOyun;
        int index = mainNode.GetObjIndex();

        if(ad == null)
        {
            Debug.Log("ad yok");
            gameObject.SetActive(false);
            return;
        }

        title.text = ad.isim;
        // Without a banner, the texture keeps whatever it already showed.
        if (ad.banner != null)
        {
            image.mainTexture = ad.banner;
        }

        NewGameButton btn = GetComponentInChildren<NewGameButton>();
        btn.Set(ad);

        if (grid != null)
        {
            // Asks the grid to lay out its rows again, since this row's content just changed.
            grid.repositionNow = true;
        }
    }
}
