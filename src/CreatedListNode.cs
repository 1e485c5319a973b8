using UnityEngine;

/// <summary>
/// Holds what CreateNodeList hands a node: its item, index, extra object and owning list.
/// Components on the node or its children read these back through the getters.
/// </summary>
public class CreatedListNode : MonoBehaviour
{
    private object createdObject;
    private int objectInd;
    private GameObject extraObj;
    private CreateNodeList parent;

    public void SetObject(int ind, object o, GameObject _extraObj, CreateNodeList _parent)
    {
        createdObject = o;
        objectInd = ind;
        extraObj = _extraObj;
        parent = _parent;
        // The node needs at least one child; binding always activates the first one.
        transform.GetChild(0).gameObject.SetActive(true);
    }

	public object GetObject()
	{
		return createdObject;
	}

    public int GetObjIndex()
    {
        return objectInd;
    }

    public GameObject GetExtraObject()
    {
        return extraObj;
    }

    public CreateNodeList GetParent()
    {
        return parent;
    }

    private void OnDisable()
    {
		try
		{
		}
		catch { }
    }
}
