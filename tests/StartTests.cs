// The start scene (title, start from the local save, new account, local data reset, back key).
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests for the start scene, built on the GameTest helpers. Each test seeds the local save through
/// M, loads the scene, taps buttons or sends a name by object name, and then checks scene fields,
/// the loaded level, the PlayerBaseInformationManager singleton or the save itself. Time moves only
/// through EngineHost.Wait and EngineHost.Frame, so fades and the back key are checked step by
/// step. One test restarts the game server with an accounts file and, in finally, starts it again
/// with only the port.
/// </summary>
public class StartTests : GameTest
{
	[Fact]
	public void TitleFadesInShowsVersionAndConsentsOutsideKorea()
	{
		// The language is set before Load. With English, the terms flag is already true and the
		// terms panel stays hidden.
		PlayerPrefs.SetString("Language", "English");
		Load("CARTONScene");
		StartScene s = Find("_StartScene").GetComponent<StartScene>();
		Assert.Equal("Ver. 1.0", s.appBundleVersionLabel.text);
		Assert.True(M.getValue<bool>(PlayerStatusManager.PlayerStatus.termsAndConditionsOk));
		// After 1.1 s the black cover must be fully faded. The start widget's alpha is then read
		// twice, 0.5 s apart, to show it is still animating.
		EngineHost.Wait(1.1f);
		Assert.Equal(0f, s.blackSprite.alpha);
		float a = s.startWidget.alpha;
		EngineHost.Wait(0.5f);
		Assert.NotEqual(a, s.startWidget.alpha);
		Assert.False(s.termsAndConditionsPanel.activeSelf);
	}

	[Fact]
	public void KoreanShowsTermsUntilAgreed()
	{
		PlayerPrefs.SetString("Language", "Korean");
		Load("CARTONScene");
		Assert.True(Find("AgreeButton").activeInHierarchy);
		Assert.False(M.getValue<bool>(PlayerStatusManager.PlayerStatus.termsAndConditionsOk));
	}

	[Fact]
	public void StartFromSaveRechargesApAndLoadsLobby()
	{
		M.setValue(PlayerStatusManager.PlayerStatus.gold, 1234);
		M.setValue(PlayerStatusManager.PlayerStatus.exp, 77);
		M.setValue(PlayerStatusManager.PlayerStatus.ap, 1);
		// The last use was 750 s ago, which is 2 × 300 + 150. So AP goes from 1 to 3, and the
		// leftover 150 s carries over.
		M.setValue(PlayerStatusManager.PlayerStatus.apLastUseTime, KoreaNow() - 750);
		M.SaveData();
		Load("CARTONScene");
		Tap("StartButton");
		EngineHost.Frame();
		Assert.Equal("Lobby", Application.loadedLevelName);
		PlayerBaseInformationManager p = PlayerBaseInformationManager.Instance;
		Assert.Equal(1234, p.gold);
		Assert.Equal(77, p.exp);
		Assert.Equal(3, p.AP);	// two full intervals of 300 s in 750 s
		// Both checks allow ±1 s: the next charge is about 150 s away, and the saved last-use time
		// is moved to about 150 s before now rather than reset.
		Assert.InRange(p.ApChargeTime - CartonUnityHelper.ConvertToUnixTimeStamp(DateTime.Now), 149, 151);
		M.LoadData();
		Assert.Equal(3, M.getValue<int>(PlayerStatusManager.PlayerStatus.ap));
		Assert.InRange(KoreaNow() - M.getValue<double>(PlayerStatusManager.PlayerStatus.apLastUseTime), 149, 151);
	}

	[Fact]
	public void ApRechargeStopsAtTheCap()
	{
		M.setValue(PlayerStatusManager.PlayerStatus.ap, Constants.COUNT_AP_MAX - 1);
		// Ten intervals would overshoot the cap. AP is clamped to COUNT_AP_MAX, and a last-use
		// time of 0 marks that no charge is pending.
		M.setValue(PlayerStatusManager.PlayerStatus.apLastUseTime, KoreaNow() - 10 * Constants.TIME_SECOND_AP_CHARGE);
		Load("CARTONScene");
		Tap("StartButton");
		Assert.Equal(Constants.COUNT_AP_MAX, PlayerBaseInformationManager.Instance.AP);
		Assert.Equal(0d, M.getValue<double>(PlayerStatusManager.PlayerStatus.apLastUseTime));
	}

	[Fact]
	public void NewAccountChainEndsInLobby()
	{
		Load("CARTONScene");
		SendName("Alice");
		Assert.True(Until(() => Application.loadedLevelName == "Lobby"));
		PlayerBaseInformationManager p = PlayerBaseInformationManager.Instance;
		Assert.Equal("Alice", p.USER_NAME);
		Assert.True(p.USER_ID > 0);
		Assert.NotEmpty(p.playerCharacList);
	}

	[Fact]
	public void AccountKeptForASecondRunFromTheSave()
	{
		string accounts = System.IO.Path.Combine(save, "accounts.json");
		GameServer.GameServerHost.Stop();
		// The accounts file keeps Carol's account across the stop and restart below.
		GameServer.GameServerHost.Start(port, accounts);
		try {
			Load("CARTONScene");
			SendName("Carol");
			Assert.True(Until(() => Application.loadedLevelName == "Lobby"));
			Assert.True(Until(() => On("AttendanceTitle")));	// the lobby chain's day 1 opens the board on a new day
			Assert.Equal("Attendance day 1", Text("AttendanceTitle"));
			Application.Quit();	// the next run: the save and the server's accounts come from their files, and no login
			GameServer.GameServerHost.Stop();
			GameServer.GameServerHost.Start(port, accounts);
			NewRun();
			Load("CARTONScene");
			Tap("StartButton");
			LobbyScene lobby = UnityEngine.Object.FindObjectOfType<LobbyScene>();
			Assert.True(Until(() => lobby.noticeTextList.lines.Contains("Welcome, Carol!")));
			Tap("SpecialDungeonButton");
			Assert.True(On("BossRaid0"));
			// Until with a 1 s bound returns false when the board never opens on the same day.
			Assert.False(Until(() => On("AttendanceTitle"), 1f));	// the same day: the board stays closed
			Tap("AttendanceButton");
			Assert.Equal("Attendance day 1", Text("AttendanceTitle"));
		} finally {
			GameServer.GameServerHost.Stop();
			GameServer.GameServerHost.Start(port);
		}
	}

	[Fact]
	public void NameOfWrongLengthSendsNothing()
	{
		Load("CARTONScene");
		SendName("A");
		// Names of 1 and 13 characters are both refused, while "Alice" (5) is accepted. A USER_ID
		// of 0 shows no account was created.
		Assert.False(Until(() => Application.loadedLevelName == "Lobby", 0.5f));
		SendName("ThirteenChars");
		Assert.False(Until(() => Application.loadedLevelName == "Lobby", 0.5f));
		Assert.Equal(0, PlayerBaseInformationManager.Instance.USER_ID);
	}

	[Fact]
	public void ResetLocalDataEmptiesTheSaveAndTellsSo()
	{
		M.setValue(PlayerStatusManager.PlayerStatus.gold, 999);
		M.SaveData();
		Load("CARTONScene");
		Tap("resetLocalDataButton");
		Assert.Equal(0, M.getValue<int>(PlayerStatusManager.PlayerStatus.gold));
		// The reset clears both the in-memory value and the PlayerPrefs key.
		Assert.False(PlayerPrefs.HasKey(PlayerStatusManager.PlayerStatus.gold.ToString()));
		Assert.True(UIMessageBox.IsShow());
		Assert.Equal("Local data has been cleared.", Text("messageLabel"));
	}

	[Fact]
	public void BackKeyClosesTheBoxFirstThenAsksToQuit()
	{
		Load("CARTONScene");
		UIMessageBox.showOk("hello", "OK");
		// The first Escape only closes the open box. The second opens a confirmation box, and
		// quitting is requested only after MsgOk is tapped.
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Frame();
		Assert.False(UIMessageBox.IsShow());
		Assert.False(EngineHost.QuitRequested);
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Frame();
		Assert.True(UIMessageBox.IsShow());
		Tap("MsgOk");
		Assert.True(EngineHost.QuitRequested);
	}
}
