/*
 * Builds and scrolls the credits roll. Start creates an empty holder, resets the shared CreditText
 * offset, adds title and name lines under it in table order, and asks the sound manager, found by
 * name, to play the credits music. Update lifts the holder 3 units per second. The roll ends
 * through LevelFailed on a back or pad button, a click on the full-screen invisible button, or
 * once the holder passes y 130, and _done keeps that call to one.
 */
using UnityEngine;
using System;
using System.Collections;

public class Credits : MonoBehaviour
{
	public Texture _creditsBackground;
	public Font _fontBig;
	public Font _fontSmall;
	
	private GameObject _contentHolder;

	public Color _TitlesColor;

	private bool _done;

	private ArrayList _creditTexts;

	private GameObject _soundManager;
	
	/// <summary>
	/// The lookup repeats only until it succeeds; if no object has that name, PlayMusic does
	/// nothing.
	/// </summary>
	private void FindSoundManagerSingleton()
	{
		if (_soundManager == null)
		{
			_soundManager = GameObject.Find("SoundManagerSingleton");
		}
	}
	
	public void PlayMusic()
	{	
		FindSoundManagerSingleton();
		
		if (_soundManager != null)
		{
			_soundManager.SendMessage("PlayMusic", "Credits");
		}
	}
	
	void Start()
	{
		_contentHolder = new GameObject("Credits Content");
		_creditTexts = new ArrayList();
		
		// Every name line renders with this font's material, so all of them turn black.
		_fontSmall.material.color = Color.black;
		
		// The offset is static, so without this reset a second visit would start its lines below
		// where the last roll ended.
		CreditText.ResetOffset();
		PopulateCreditsTable();
		StartCoroutine(GenerateTextCoroutine());

		PlayMusic();

		_done = false;
	}

	void AddCreditText(bool isTitle, string text)
	{
		Font font = isTitle ? _fontBig : _fontSmall;

		GameObject creditLine = new GameObject("credits line");

		CreditText creditText = creditLine.AddComponent<CreditText>();
		creditText.ConfigureCreditText(_contentHolder.transform, isTitle, text, font);

		_creditTexts.Add(creditLine);
	}

	void AddTitle(string title)
	{
		AddCreditText(true, title);
	}

	void AddPerson(string name)
	{
		AddCreditText(false, name);
	}

	void PopulateCreditsTable()
	{
		AddTitle(Localization.Translate("Game Director"));
		AddPerson("Jordan Blake");

		AddTitle(Localization.Translate("Art Director"));
		AddPerson("Casey Morgan");

		AddTitle(Localization.Translate("Development"));
		AddPerson("Jordan Blake");
		AddPerson("Riley Hart");
		AddPerson("Sam Avery");
		AddPerson("Taylor Quinn");

		AddTitle(Localization.Translate("Production"));
		AddPerson("Jamie Rowe");
		AddPerson("Alex Reed");

		AddTitle(Localization.Translate("Quality Assurance"));
		AddPerson("Drew Ellis");

		AddTitle(Localization.Translate("Additional Music and SFX"));
		AddPerson("Parker Lane");

		// An empty title still adds 6 units of offset (2 before, 3 for itself, 1 after), which
		// leaves a gap between text blocks.
		AddTitle(String.Empty);

		AddPerson(Localization.Translate("Any resemblance to real people,"));
		AddPerson(Localization.Translate("events or locations is"));
		AddPerson(Localization.Translate("accidental but totally awesome."));

		AddTitle(String.Empty);

		AddPerson(Localization.Translate("Copyright 2009 - 2012"));
		AddPerson(Localization.Translate("Eldara Studio Inc."));
		AddPerson(Localization.Translate("All Rights Reserved."));

		AddTitle(String.Empty);

		AddPerson(Localization.Translate("Eldara and logo,"));
		AddPerson(Localization.Translate("Chop Chop,"));
		AddPerson(Localization.Translate("Chop Chop Ninja,"));
		AddPerson(Localization.Translate("are trademarks of"));
		AddPerson(Localization.Translate("Eldara Studio Inc."));
	}

	IEnumerator GenerateTextCoroutine()
	{
		yield return new WaitForFixedUpdate();
	}
	
	void Update()
	{
		// The holder starts at the origin, so at 3 units per second it passes y 130 after about 43
		// seconds and OnGUI ends the roll.
		_contentHolder.transform.position += Vector3.up * 3 * Time.deltaTime;

		if (Input.GetKeyDown(KeyCode.Escape) || 
			Input.GetKeyDown(PlayStationInput.XButton) || 
			Input.GetKeyDown(PlayStationInput.CircleButton) || 
			Input.GetKeyDown(PlayStationInput.StartButton))
		{
			if (!_done)
			{
				LevelManager.Instance().LevelFailed();
				_done = true;
			}
		}
	}

	void OnGUI()
	{
		GUI.skin.font = _fontBig;
		// The skin font is _fontBig, so this also recolors the material the title TextMeshes
		// render with.
		GUI.skin.font.material.color = _TitlesColor;
		
		GUI.skin.button.normal.background = null;
		GUI.skin.button.hover.background = null;
		GUI.skin.button.active.background = null;
		
		if (GUI.Button(MenuPage.ScaledRect(0, 0, 480, 320, true), "") || _contentHolder.transform.position.y > 130)
		{
			if (!_done)
			{
				LevelManager.Instance().LevelFailed();
				_done = true;
			}
		}
	}
}
