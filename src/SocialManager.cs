/*
 * Routes social calls to a single Android game services object. Only SocialMediaName.GameServices
 * is acted on; any other media reports not logged in and login finished.
 */
using UnityEngine;
using System;
 

public class SocialManager
{
	public GSObject gameServices = new Android_GameServices();    

	public SocialManager(){ }

	#region COMMON

	/// <summary>
	/// Both getters ignore media and return the game services photo or profile for any value.
	/// </summary>
	public Texture2D profilePhotoTemp(SocialMediaName media){
		return gameServices.profilePhoto;
	}

	public ServiceUserProfile serviceProfile(SocialMediaName media){
			return gameServices.profile;
	}
	#endregion

	#region INIT
	public void Init(){
		gameServices.Init ();
	}

	public void OnSocialEnabled(){}

	public void OnSocialDisabled(){}
		
	#endregion

	#region LOGIN

	public bool isLoggedIn(SocialMediaName _media)
	{
		if (_media == SocialMediaName.GameServices)
			return isGSLoggedIn;
		return false;
	}

	public bool isServiceLoggedIn{
		get{ return isGSLoggedIn;}
	}

	public bool isGSLoggedIn{
		get{ return gameServices.IsUserLoggedIn ();}
	}

	public void Login(SocialMediaName media, Action action = null)
	{
		if (media == SocialMediaName.GameServices) 
		{
			// A user who is already logged in gets OnLoggedIn at once instead of a new login. The
			// action argument is never invoked.
			if(!gameServices.IsUserLoggedIn ())
				gameServices.Login ();
			else
				gameServices.OnLoggedIn ();
		}
	}

	public bool isLoginFinished(SocialMediaName media)
	{
		if (media == SocialMediaName.GameServices)
			return gameServices.isLoginFinished;
		return true;
	}

	public void Logout(SocialMediaName media){
		if (media == SocialMediaName.GameServices) {
			gameServices.Logout ();
		}
	}

	#endregion
}
