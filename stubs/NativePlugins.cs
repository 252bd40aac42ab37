// Stand-in for the native plug-ins (VoxelBusters NativePlugins): the store, the game services and the
// share sheet of a device, answered here in the program. The store answers unpaid: only a test's own
// call marks a product paid. Settings are read from NPSettings.json, shipped beside the game's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	// The plug-in's scene object: each loaded scene gets fresh services.
	public class NPBinding : MonoBehaviour
	{
		static NPBinding instance;
		readonly Billing billing = new Billing();
		readonly GameServices gameServices = new GameServices();
		readonly Sharing sharing = new Sharing();

		void Awake() { instance = this; }

		public static Billing Billing => instance.billing;
		public static GameServices GameServices => instance.gameServices;
		public static Sharing Sharing => instance.sharing;
	}

	public class AndroidBillingSettings { public string PublicKey { get; set; } = ""; }

	public class BillingSettings
	{
		public List<BillingProduct> Products { get; set; } = new List<BillingProduct>();
		public AndroidBillingSettings Android { get; set; } = new AndroidBillingSettings();
	}

	public static class NPSettings
	{
		public static BillingSettings Billing { get; } = JsonSerializer.Deserialize<Dictionary<string, BillingSettings>>(
			File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "NPSettings.json")))["Billing"];
	}

	public class BillingProduct
	{
		public string Name { get; set; }
		public string ProductIdentifier { get; set; }
		public override string ToString() => $"[BillingProduct: Name={Name}, ProductIdentifier={ProductIdentifier}]";
	}

	public enum eBillingTransactionState { PURCHASED, FAILED, RESTORED }

	public enum eBillingTransactionVerificationState { SUCCESS, FAILED }

	public class BillingTransaction
	{
		public string ProductIdentifier, TransactionIdentifier, TransactionReceipt, Error, RawPurchaseData;
		public DateTime TransactionDateUTC, TransactionDateLocal;
		public eBillingTransactionState TransactionState;
		public eBillingTransactionVerificationState VerificationState;
	}

	public class Billing
	{
		public static event Action<IList, string> BillingProductsRequestFinishedEvent;
		public static event Action<IList> TransactionFinishedEvent;
		readonly HashSet<string> paid = new HashSet<string>(), bought = new HashSet<string>();

		static bool Known(string id) => NPSettings.Billing.Products.Any(p => p.ProductIdentifier == id);

		public void RequestForBillingProducts(List<BillingProduct> products) {
			// The answer comes synchronously, before this call returns, and is only filtered
			// against NPSettings; the plug-in asks the device's store and answers later.
			BillingProductsRequestFinishedEvent?.Invoke(products.Where(p => Known(p.ProductIdentifier)).ToList(), null);
		}

		public void BuyProduct(string id) {
			string error = string.IsNullOrEmpty(NPSettings.Billing.Android.PublicKey) ? "Purchase aborted: no Android public key in NPSettings"
				: !Known(id) ? "Unknown product: " + id
				: !paid.Contains(id) ? "Payment not made: " + id : null;
			if (error == null)
				bought.Add(id);
			Finish(new[] { id }, error == null ? eBillingTransactionState.PURCHASED : eBillingTransactionState.FAILED, error);
		}

		public void RestoreCompletedTransactions() { Finish(bought.ToArray(), eBillingTransactionState.RESTORED, null); }

		public bool IsProductPurchased(string id) => bought.Contains(id);

		// The payment a buyer makes in the store; for tests only.
		public void MarkPaid(string id) { paid.Add(id); }

		static void Finish(string[] ids, eBillingTransactionState state, string error) {
			TransactionFinishedEvent?.Invoke(ids.Select(id => new BillingTransaction {
				ProductIdentifier = id, TransactionState = state, Error = error,
				VerificationState = error == null ? eBillingTransactionVerificationState.SUCCESS : eBillingTransactionVerificationState.FAILED,
				TransactionDateUTC = DateTime.UtcNow, TransactionDateLocal = DateTime.Now,
				TransactionIdentifier = error == null ? Guid.NewGuid().ToString() : null,
			}).ToList());
		}
	}

	public class LocalUser
	{
		public bool IsAuthenticated { get; private set; }
		/// <summary>
		/// Sign-in always succeeds and calls done before returning; the plug-in's sign-in goes
		/// through the platform's game service and can fail or be cancelled.
		/// </summary>
		public void Authenticate(Action<bool> done) { IsAuthenticated = true; done(true); }
		public override string ToString() => $"[LocalUser: Name={Environment.UserName}, IsAuthenticated={IsAuthenticated}]";
	}

	public class Leaderboard { public int MaxResults; }

	public class Achievement { }

	public enum eLeaderboardTimeScope { TODAY, WEEK, ALL_TIME }

	public class GameServices
	{
		public LocalUser LocalUser { get; } = new LocalUser();
		readonly Dictionary<string, (long score, DateTime date)> best = new Dictionary<string, (long, DateTime)>();
		readonly Dictionary<string, int> progress = new Dictionary<string, int>();

		/// <summary>
		/// Always true here; on a device the plug-in reports whether the platform's game service is
		/// there.
		/// </summary>
		public bool IsAvailable() => true;
		public Leaderboard CreateLeaderboard(string id) => new Leaderboard();
		public Achievement CreateAchievement(string id) => new Achievement();

		// Fails before sign-in; after it the best score of each board is kept.
		public void ReportScore(string id, long score, Action<bool> done) {
			if (LocalUser.IsAuthenticated && (!best.TryGetValue(id, out var b) || score > b.score))
				best[id] = (score, DateTime.Now);
			done(LocalUser.IsAuthenticated);
		}

		public void ShowLeaderboardUI(string id, eLeaderboardTimeScope scope, Action closed) {
			DateTime from = scope == eLeaderboardTimeScope.TODAY ? DateTime.Today
				: scope == eLeaderboardTimeScope.WEEK ? DateTime.Now.AddDays(-7) : DateTime.MinValue;
			bool shown = best.TryGetValue(id, out var b) && b.date >= from;
			Debug.Log($"[leaderboard {id} {scope}] " + (shown ? $"1. {Environment.UserName} {b.score}" : "no scores"));
			closed();
		}

		public void ReportProgress(string id, int points, Action<bool> done) {
			if (LocalUser.IsAuthenticated)
				progress[id] = points;
			done(LocalUser.IsAuthenticated);
		}

		public void ShowAchievementsUI(Action closed) {
			Debug.Log("[achievements] " + (progress.Count == 0 ? "none" : string.Join(", ", progress.Select(p => p.Key + "=" + p.Value))));
			closed();
		}
	}

	public enum eShareOptions { UNDEFINED, TWITTER }

	public enum eShareResult { CLOSED }

	public class Sharing
	{
		// The share sheet: says what it would share, then is closed.
		public void ShareImage(string text, string url, Texture2D image, eShareOptions[] excluded, Action<eShareResult> done) {
			Debug.Log($"[share] text=\"{text}\" link={url} image={(image == null ? "none" : image.width + "x" + image.height)} excluded={string.Join(",", excluded)}");
			done(eShareResult.CLOSED);
		}
	}

	public enum eNotificationRepeatInterval { NONE }

	public class CrossPlatformNotification
	{
		public string AlertBody;
		public DateTime FireDate;
		public eNotificationRepeatInterval RepeatInterval;
		public IDictionary UserInfo;
		public iOSSpecificProperties iOSProperties;
		public AndroidSpecificProperties AndroidProperties;

		public class iOSSpecificProperties { public bool HasAction; public string AlertAction; }

		public class AndroidSpecificProperties { public string ContentTitle, TickerText, CustomSound, LargeIcon; }
	}
}

namespace VoxelBusters.Utility
{
	public static class TextureExtensions
	{
		// No renderer: the screen is a blank texture of its size, taken at the end of the frame.
		public static IEnumerator TakeScreenshot(Action<Texture2D> done) {
			yield return new WaitForEndOfFrame();
			done(new Texture2D(Screen.width, Screen.height));
		}
	}
}
