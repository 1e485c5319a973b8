/*
 * Edits the local profile (display name, age, country and gender) and also shows the token, the
 * photo and the game-services login buttons. Decide copies profile values into the widgets on
 * enable and after each login event. The submit handlers and selection callbacks check the input,
 * write it back to GameManager.profile and save locally. The country and gender pickers exclude
 * each other, so opening one closes the other and resets its buttons.
 */
using System.Collections.Generic;
using UnityEngine;

public class UserProfileWindowUI : MonoBehaviour 
{
    [SerializeField]UITexture photo;
    [SerializeField]GameObject defaultPhoto;

	[SerializeField]UIInput username;
	[SerializeField]GameObject countryList;
	[SerializeField]GameObject genderList;

	[SerializeField]UILabel countryLabel;
	[SerializeField]UIInput age;
	[SerializeField]UILabel genderLabel;

	[SerializeField]GameObject countryEditButton;
	[SerializeField]GameObject closeCountryListButton;
	[SerializeField]GameObject genderEditButton;
	[SerializeField]GameObject closeGenderListButton;

    [SerializeField]GameObject gsLoginButton;
    [SerializeField]GameObject gsLogutButton;

    [SerializeField]UILabel tokenLabel;

	void OnEnable()
	{
        Delegates.OnLoggedIn += OnLoggedIn;
        Decide();
		// Handlers are added on each enable and removed on disable, so they are not registered
		// twice.
		EventDelegate.Add(username.onSubmit, OnUsernameSubmit);
		EventDelegate.Add(age.onSubmit, OnAgeSubmit);
		// Only the country list is closed here; the gender list keeps its current state.
		CloseCountryList();
	}

    void OnLoggedIn(bool isLoggedIn)
    {
        Decide();
    }

	void OnDisable()
	{
        Delegates.OnLoggedIn -= OnLoggedIn;
		EventDelegate.Remove(username.onSubmit, OnUsernameSubmit);
		EventDelegate.Remove(age.onSubmit, OnAgeSubmit);
	}

    /// <summary>
    /// Fills every widget from GameManager.profile. An empty country or gender, or an age of zero
    /// or less, shows a localized placeholder instead.
    /// </summary>
    void Decide()
    {
        if (tokenLabel != null)
        {
            tokenLabel.text = string.Empty;
            tokenLabel.text = GameManager.Instance.profile.token;
        }
        if (photo != null)
        {
            // The default picture shows only while no profile photo exists.
            bool visible = GameManager.Instance.profilePhoto != null;
            defaultPhoto.SetActive(!visible);
            photo.gameObject.SetActive(visible);
            if (photo.gameObject.activeSelf)
            {
                photo.mainTexture = GameManager.Instance.profilePhoto;
            }
        }
        username.Set(GameManager.Instance.profile.display_name);
        if (string.IsNullOrEmpty(GameManager.Instance.profile.country))
        {
            countryLabel.text = Custom.GetLocalizeStr("<Country>");
        }
        else
        {
            countryLabel.text = Custom.GetLocalizeStr(GameManager.Instance.profile.country);
        }
        if (GameManager.Instance.profile.age > 0)
        {
            age.Set(Custom.ToString(GameManager.Instance.profile.age));
        }
        else
        {
            age.Set(Custom.GetLocalizeStr("<Tap to type>"));
        }
        if (!string.IsNullOrEmpty(GameManager.Instance.profile.gender))
        {
            genderLabel.text = Custom.GetLocalizeStr(GameManager.Instance.profile.gender);
        }
        else
        {
            genderLabel.text = Custom.GetLocalizeStr("<Tap to select>");
        }

        gsLoginButton.SetActive(!GameManager.Instance.IsGsLoggedIn());
        gsLogutButton.SetActive(GameManager.Instance.IsGsLoggedIn());
    }

    /// <summary>
    /// Rechecked every frame, so the login and logout buttons follow game-services login changes as
    /// they happen.
    /// </summary>
    void LateUpdate()
    {
        gsLoginButton.SetActive(!GameManager.Instance.IsGsLoggedIn());
        gsLogutButton.SetActive(GameManager.Instance.IsGsLoggedIn());
    }

    #region Country

    /// <summary>
    /// Receives the chosen country key; the label shows its localized text while the raw key is
    /// stored in the profile and saved.
    /// </summary>
    public void OnCountrySelect(string country)
    {
        countryLabel.text = Custom.GetLocalizeStr(country);
        countryList.SetActive(false);
        countryEditButton.SetActive(true);
        closeCountryListButton.SetActive(false);

        GameManager.Instance.profile.country = country;
        GameManager.Instance.SaveLocalProfile();
    }

    /// <summary>
    /// Closes the gender picker and restores its edit button first, so only one list is open.
    /// </summary>
    public void OpenCountryList()
    {
        //close gender
        genderList.SetActive(false);
        closeGenderListButton.SetActive(false);
        genderEditButton.SetActive(true);

        closeCountryListButton.SetActive(true);
        countryEditButton.SetActive(false);
        countryList.SetActive(true);
    }

    public void CloseCountryList()
    {
        closeCountryListButton.SetActive(false);
        countryEditButton.SetActive(true);
        countryList.SetActive(false);
    }

    #endregion

    #region Gender

    /// <summary>
    /// Mirror of OpenCountryList: the country picker is closed before the gender list opens.
    /// </summary>
    public void OpenGenderList()
    {
        //close country
        closeCountryListButton.SetActive(false);
        countryEditButton.SetActive(true);
        countryList.SetActive(false);

        closeGenderListButton.SetActive(true);
        genderEditButton.SetActive(false);
        genderList.SetActive(true);
    }

    public void CloseGenderList()
    {
        closeGenderListButton.SetActive(false);
        genderEditButton.SetActive(true);
        genderList.SetActive(false);
    }

    #endregion

    #region Edits

    /// <summary>
    /// Empty names or names shorter than 5 characters revert to the saved name; "Abc" restores the
    /// old name, "Alex5" is kept. The result is saved either way.
    /// </summary>
    void OnUsernameSubmit()
    {
        if (string.IsNullOrEmpty(username.value) || username.value.Length < 5)
        {
            username.value = GameManager.Instance.profile.display_name;
        }
        GameManager.Instance.profile.display_name = username.value;
        GameManager.Instance.SaveLocalProfile();
    }

    /// <summary>
    /// Non-numeric text or an age outside 13 to 100 falls back to the saved age; "12" or "abc"
    /// restores it, "25" is stored. The input is rewritten with the final number, so a saved age of
    /// 0 shows as "0" rather than the placeholder.
    /// </summary>
    void OnAgeSubmit()
    {
        int _age = 0;
        bool isParsed = int.TryParse(age.value, out _age);
        if (!isParsed)
        {
            _age = GameManager.Instance.profile.age;
        }
        if (_age < 13 || _age > 100)
        {
            _age = GameManager.Instance.profile.age;
        }

        age.value = _age.ToString();
        GameManager.Instance.profile.age = _age;
        GameManager.Instance.SaveLocalProfile();
    }

    /// <summary>
    /// The list always closes; an empty selection leaves the profile and label unchanged and saves
    /// nothing.
    /// </summary>
    public void OnGenderSelect(string _gender)
    {
        genderList.SetActive(false);
        genderEditButton.SetActive(true);
        closeGenderListButton.SetActive(false);

        if (!string.IsNullOrEmpty(_gender))
        {
            GameManager.Instance.profile.gender = _gender;
            genderLabel.text = Custom.GetLocalizeStr(_gender);
            GameManager.Instance.SaveLocalProfile();
        }
    }

    #endregion
}
