/*
 * Fills the child UIGrid with one prefab instance per item from the game or store data chosen by
 * nodeType. It binds each instance's CreatedListNode to its index, its item, extraObj and this
 * list. OnEnable either rebuilds the grid or rebinds the existing nodes. OnDisable clears the grid
 * when reCreate is set, so such a list is rebuilt each time it is shown. When leaderboard users
 * are not loaded yet, a coroutine polls for them for up to 8 seconds and builds the list once any
 * appear. An empty source shows noObjectMsg instead of nodes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CreateNodeList : MonoBehaviour
{
    public enum NodeType
    {
        Mode,
        Season,
        Event,
        Track,
        Friend,
		StoreProduct,
		CountrySelection,
		LeaderboardTracks,
		LeaderboardUsers,
		Achievements,
		Gender,
		MyChallenges,
		ReceivedChallenges,
		NewGame,
    }

    /// <summary>
    /// When set, re-enabling never forces a rebuild: existing nodes are only rebound, unless
    /// nothing has been loaded yet.
    /// </summary>
    [SerializeField]
    private bool manual;
    /// <summary>
    /// Makes OnDisable destroy the nodes, and makes OnEnable rebuild them from fresh data when
    /// manual is off.
    /// </summary>
    [SerializeField]
    private bool reCreate;
    [SerializeField]
    private GameObject prefab;
    public NodeType nodeType;
    [SerializeField]
    private GameObject extraObj;
    [SerializeField]
    private GameObject noObjectMsg;

    private UIGrid grid;
    /// <summary>
    /// Source items from the last build. It stays null until a build assigns it, and OnEnable uses
    /// that to force a first build.
    /// </summary>
    private IList<object> objects;
	private object obj;
    public List<CreatedListNode> createdNodes = new List<CreatedListNode>();
    /// <summary>
    /// Seconds left in WaitForObjects' polling window; it is reset to 8 before and after each wait.
    /// </summary>
    private float waitSeconds = 8f;

    public virtual void Awake()
    {
        grid = GetComponentInChildren<UIGrid>();

        // CLEAR ALL THE NODES OF THE GRID, JUST IN CASE THE NODES IN THE EDITOR
        Custom.ClearNodes(grid.transform);
    }

    public virtual void OnEnable()
    {
        if (!enabled)
            return;
        
        // Example: manual off with reCreate on always rebuilds. Manual on rebuilds only while
        // objects is still null, and afterwards just rebinds.
        if ((!manual && reCreate) || objects == null)
        {
            CreateNodes();
        }
        else
        {
            Refresh();
        }

        Reposition();
    }

    public void Reposition()
    {
        grid.repositionNow = true;
    }

    /// <summary>
    /// Rebinds node i to objects[i] without creating or destroying nodes, so objects must hold at
    /// least as many items as createdNodes.
    /// </summary>
    public void Refresh()
    {
        for (int i = 0; i < createdNodes.Count; i++)
        {
            createdNodes[i].SetObject(i, objects[i], extraObj, this);
        }
    }
    
    private void OnDisable()
    {
        if (!Application.isPlaying) return;

        if (reCreate)
        {
            Custom.ClearNodes(grid.transform);
            createdNodes = new List<CreatedListNode>();
        }
    }

    /// <summary>
    /// With refresh false, the grid is cleared and rebuilt from current data. With refresh true,
    /// existing nodes are only rebound, and a build happens only when there are none.
    /// </summary>
    public void CreateNodes(bool refresh = false)
    {
        if (!refresh)
        {
            Custom.ClearNodes(grid.transform);
            createdNodes = new List<CreatedListNode>();
        }
        else if (createdNodes.Count > 0)
        {
            Refresh();
            return;
        }

        if (nodeType == NodeType.Track)
        {
            Track[] tks = null;
            // Inside a mode, the tracks come from that mode's track infos in order; otherwise all
            // tracks are used.
            if (GameManager.Instance.currentModeCore != null)
            {
                ModeTrackInfo[] infos = GameManager.Instance.currentModeCore.trackInfos;
                tks = new Track[infos.Length];
                for (int i = 0; i < tks.Length; ++i)
                    tks[i] = infos[i].trackObj.m_track;
            }
            else
            {
                tks = new Track[GameManager.Instance.tracks.Length];
                tks = GameManager.Instance.tracks;
            }
            objects = tks;
        }
        else if(nodeType == NodeType.Mode)
            objects = GameManager.Instance.modes;
        else if(nodeType == NodeType.Season)
            objects = GameManager.Instance.seasons;
        else if(nodeType == NodeType.Event)
            objects = GameManager.Instance.SelectSeasonEvents(GameManager.cachedSeasonId);
        else if(nodeType == NodeType.Friend)
            objects = GameManager.Instance.friends.ToArray();
		else if(nodeType == NodeType.StoreProduct)
			objects = StoreManager.Instance.products.ToArray();
		else if(nodeType == NodeType.CountrySelection)
			objects = Strings.countryList.ToArray();
		else if(nodeType == NodeType.Gender)
			objects = Strings.genderList;
		else if(nodeType == NodeType.LeaderboardTracks)
			objects = GameManager.Instance.tracks;
		else if(nodeType == NodeType.LeaderboardUsers)
		{
            waitSeconds = 8f;
            // With no users loaded yet, building is handed to WaitForObjects. This call returns
            // without showing noObjectMsg, and if refresh was false the grid is already empty.
            if (waitSeconds == 8f && GameManager.Instance.leaderboardUsers.Count == 0)
            {
                StartCoroutine(WaitForObjects());
                return;
            }

            objects = GameManager.Instance.leaderboardUsers.ToArray();
		}
		else if(nodeType == NodeType.Achievements)
			objects = GameManager.Instance.achievements.ToArray();
		else if(nodeType == NodeType.MyChallenges)
			objects = GameManager.Instance.challengerGames.Values.ToArray();
		else if(nodeType == NodeType.ReceivedChallenges)
			objects = GameManager.Instance.challengedGames.ToArray();
		else if (nodeType == NodeType.NewGame)
		{
			objects = StoreManager.Instance.newGames.ToArray();

			if (objects.Count > 0)
			{
				Debug.Log("yeni oyunlarimiz olusacak");
			}
		}

        // Nothing to show: the grid stays empty and noObjectMsg is shown.
        if(objects == null || objects.Count == 0)
        {
			Custom.DebugLog(string.Format("olusacak obje yok: {0}", nodeType), Custom.DebugType.None);
            if(noObjectMsg)
                noObjectMsg.SetActive(true);

            return;
        }

        if(noObjectMsg)
            noObjectMsg.SetActive(false);

        for (int i = 0; i < objects.Count; i++)
        {
            GameObject node = Custom.CreateObject(prefab, grid.transform);
            node.transform.localRotation = prefab.transform.localRotation;
            // Names carry the index, e.g. the third node is "2 " followed by the prefab name.
            node.name = i + " " + prefab.name;
            // The prefab root must carry a CreatedListNode, since the component is read straight
            // from the new node and used at once.
            CreatedListNode createdNode = node.GetComponent<CreatedListNode>();
            createdNode.SetObject(i, objects[i], extraObj, this);
            createdNodes.Add(createdNode);
        }

        Reposition();
    }

    /// <summary>
    /// Checks once per frame, counting down by frame time. As soon as any users exist, it rebuilds
    /// through CreateNodes and stops. If 8 seconds pass with none, it ends without building nodes
    /// or showing noObjectMsg.
    /// </summary>
    private IEnumerator WaitForObjects()
    {
        waitSeconds = 8f;
        while(waitSeconds > 0f)
        {
            waitSeconds -= Time.deltaTime;
            if (GameManager.Instance.leaderboardUsers != null && GameManager.Instance.leaderboardUsers.Count > 0)
            {
                waitSeconds = 8f;
                CreateNodes();
                yield break;
            }

            yield return null;
        }
    }
}
