using UnityEngine;
using System.Collections;

using VoxelBusters.NativePlugins;

/// <summary>
/// Singleton over NPBinding.GameServices, where every result is only logged.
/// </summary>
public class GameServiceManager : MonoBehaviour
{
	public static GameServiceManager instance { get; private set; }


	/// <summary>
	/// Kept per platform, but the code here reads only the first Android leaderboard ID.
	/// </summary>
	[SerializeField]
	[Header("Leaderboard Properties")]
	private string[] leaderboardID_iOS = new string[0];
	[SerializeField]
	private string[] leaderBoardID_android = new string[0];

	[Space(10)]
	[SerializeField]
	[Header("Achievement Properties")]
	private string[] achievementIDList_iOS = new string[0];
	[SerializeField]
	private string[] achievementIDList_android = new string[0];

	private Leaderboard _curLeaderboard;
	
	void Awake() {
		instance = this;
	}

	/// <summary>
	/// Tries one automatic sign-in a second after start, only if not already signed in, and never
	/// retries.
	/// </summary>
	IEnumerator Start() {
		if (!IsAuthenticated()) {
			yield return new WaitForSeconds(1.0f);
			Login();
		}
    }
    
    #region Native Store Methods

    public bool IsAvailableGameService() {
		return NPBinding.GameServices.IsAvailable();
	}

	/// <summary>
	/// Determine whether local user is authenticated or not.
	/// </summary>
	/// 
	public bool IsAuthenticated() {
		return NPBinding.GameServices.LocalUser.IsAuthenticated;
	}
    
	/// <summary>
	/// Authenticate local user (Login)
	/// </summary>
	/// 
	public void Login() {
        Debug.Log("=== Login Start====");

        // Runs asynchronously. On failure IsAuthenticated stays false and nothing else happens.
        NPBinding.GameServices.LocalUser.Authenticate((bool _success) => {
			if (_success) {
				Debug.Log("Login Success : " + NPBinding.GameServices.LocalUser.ToString());
			} else {
				Debug.Log("Login Fail");
			}
		});
	}

	/// <summary>
	/// Creates new leaderboard and returns the object for later use.
	/// </summary>
	/// 
	/// exam) Leaderboard _leaderboard1;
	///       _leaderboard1 = CreateLeaderboard("leaderboardID");
	private Leaderboard CreateLeaderboard(string _leaderboardID) {
		// Replaces _curLeaderboard on each call, keeping only the most recent.
		_curLeaderboard = NPBinding.GameServices.CreateLeaderboard(_leaderboardID);
		// set max results limit, to load at once
		_curLeaderboard.MaxResults = 20;
		
		return _curLeaderboard;
    }

    /// <summary>
    /// Report the specified score to the specified leaderboard.
    /// </summary>
    public void ReportScore(string _leaderboardID, int score) {
        // The callback captures score and ID so the log can name them.
        NPBinding.GameServices.ReportScore(_leaderboardID, score, (bool _status) => {
            if (_status) {
                Debug.Log(string.Format("Successfully reported score={0} to leaderboard with ID={1}.", score, _leaderboardID));                
			} else {
                Debug.Log(string.Format("Failed to report score to leaderboard with ID={0}.", _leaderboardID));
            }
        });
	}

    public void ShowLeaderboardUI(eLeaderboardTimeScope timeScope) {
        // leaderBoardID_android needs at least one entry, or indexing throws
        // IndexOutOfRangeException.
        NPBinding.GameServices.ShowLeaderboardUI(leaderBoardID_android[0], timeScope, delegate () {
            Debug.Log("Close Leader Board ============= ");
        });
    }

    /// <summary>
    /// Creates new achievment and returns the object for later use
    /// </summary>
    private Achievement CreateAchievement(string _achievementID) {
		Achievement _achievement = NPBinding.GameServices.CreateAchievement(_achievementID);

		return _achievement;
	}

	/// <summary>
	/// Reports the achievement progress.
	/// </summary>
	public void ReportProgress(string _achievementID, int point) {
        // Asynchronous; the result is only logged.
        NPBinding.GameServices.ReportProgress(_achievementID, point, (bool _status) => {
            if (_status) {
                Debug.Log(string.Format("Successfully reported points={0} to achievement with ID={1}.", point, _achievementID));                
			} else {
                Debug.Log(string.Format("Failed to report progress of achievement with ID={0}.", _achievementID));
            }
        });
	}

    /// <summary>
    /// Shows the achievements user interface.
    /// </summary>
    public void ShowAchievementsUI() {
        // The delegate runs when the user closes the achievements screen.
        NPBinding.GameServices.ShowAchievementsUI(delegate () {
            Debug.Log("Close Achievements ============= ");
        });
    }
    #endregion
}
