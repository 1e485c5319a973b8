/*
 * Wraps a value in a class so even a value-type T is shared by reference; ToString passes it to
 * Custom.ToString.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ReferenceContainer<T>  
{
    #region constructors

    public ReferenceContainer(T item)
    {
        Value = item;
    }

    #endregion constructors

    #region properties

    public T Value { get; set; }

    #endregion propeties

    public override string ToString()
    {
        return Custom.ToString(this.Value, false, false);
    }

}
