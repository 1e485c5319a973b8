/*
 * Extends UILocalize: Localize stores a key and the localized text with replacements applied.
 * DoReplace writes that stored text into the UILabel on this object.
 */
using UnityEngine;

public class UICustomLocalize : UILocalize
{
    private string _value;
    private string pattern = "%rep_me";

    public string Localize(string _key, string[] replacements = null)
    {
        key = _key;
     
        _value = Custom.GetLocalizeStr(_key, replacements);
        value = _value;
        return _value;
    }

    void DoReplace()
    {
        GetComponent<UILabel>().text = _value;
    }
}
