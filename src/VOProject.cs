/*
 * Plain holder for a project's bundle id, name and namespace strings.
 */
using UnityEngine;

public class VOProject
{
	public string bundleId;
	public string projectName;
    public string nameSpace;
}
