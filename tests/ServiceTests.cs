/*
 * Drives the billing, game-service, share and picture-download singletons of a freshly loaded
 * scene and checks them mostly through console output captured around single calls. Billing tests
 * register one product and set the Android public key before the scene starts, and the base class
 * clears both on dispose. Time moves only through Engine.Run and Engine.Frame, so one-second
 * delays such as the product request and the sign-in are tested by running just short of them and
 * just past them.
 */
using System.IO;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

public class ServiceTests : SceneTest
{
	/// <summary>
	/// An empty key is passed where a test needs the no-key failure path of a purchase.
	/// </summary>
	void StartWithProducts(string publicKey) {
		NPSettings.Billing.Products.Add(new BillingProduct { Name = "Remove Ads", ProductIdentifier = "remove_ads" });
		NPSettings.Billing.Android.PublicKey = publicKey;
		Start();
	}

	[Fact]
	public void ProductsAreRequestedOneSecondAfterStart() {
		StartWithProducts("");
		// Running 0.9 s and then 0.2 s more brackets the one-second request: nothing is logged by
		// 0.9 s, and the list of one product arrives by 1.1 s.
		Assert.DoesNotContain("Billing Products", Capture(() => Engine.Run(0.9f)));
		string log = Capture(() => Engine.Run(0.2f));
		Assert.Contains("Received products count  ======================= 1", log);
		Assert.Contains("ProductIdentifier=remove_ads", log);
	}

	/// <summary>
	/// The three rows cover a missing key, a known product that was not paid, and an unknown
	/// identifier, and each leaves the product not purchased.
	/// </summary>
	[Theory]
	[InlineData("", "remove_ads", "Purchase aborted: no Android public key")]
	[InlineData("key", "remove_ads", "Payment not made: remove_ads")]
	[InlineData("key", "gold", "Unknown product: gold")]
	public void AnUnpaidBuyFailsWithTheStoresError(string publicKey, string product, string error) {
		StartWithProducts(publicKey);
		string log = Capture(() => BillingManager.instance.BuyProduct(product));
		Assert.Contains("Transaction State FAILED", log);
		Assert.Contains("Error Description = " + error, log);
		Assert.False(BillingManager.instance.IsProductPurchased(product));
	}

	[Fact]
	public void APaidProductIsPurchasedAndRestored() {
		StartWithProducts("key");
		// MarkPaid lets the next buy of this product succeed; without it the buy fails as in the
		// theory above.
		NPBinding.Billing.MarkPaid("remove_ads");
		Assert.Contains("Purchase Sucess", Capture(() => BillingManager.instance.BuyProduct("remove_ads")));
		Assert.True(BillingManager.instance.IsProductPurchased("remove_ads"));
		// Restoring replays the completed purchase, logging the RESTORED state and the same
		// success message as the buy.
		string log = Capture(BillingManager.instance.RestoreCompletedTransactions);
		Assert.Contains("Transaction State RESTORED", log);
		Assert.Contains("Purchase Sucess", log);
	}

	[Fact]
	public void SignInAfterOneSecondThenScoresAndAchievementsAreShown() {
		Start();
		GameServiceManager services = GameServiceManager.instance;
		// Before the one-second sign-in, reports fail and are not kept, so the progress of 50 is
		// reported again after login.
		Assert.Contains("Failed to report score", Capture(() => services.ReportScore("best_score", 5)));
		Assert.Contains("Failed to report progress", Capture(() => services.ReportProgress("first_clear", 50)));
		Assert.Contains("Login Success", Capture(() => Engine.Run(1.1f)));
		// Both scores go in after login, and the leaderboard shown below is expected to list 120.
		services.ReportScore("best_score", 120);
		services.ReportScore("best_score", 80);
		string log = Capture(() => services.ShowLeaderboardUI(eLeaderboardTimeScope.ALL_TIME));
		Assert.Contains("[leaderboard best_score ALL_TIME] 1. ", log);
		Assert.Contains(" 120", log);
		Assert.Contains("Close Leader Board", log);
		Assert.Contains("Successfully reported points=50", Capture(() => services.ReportProgress("first_clear", 50)));
		Assert.Contains("first_clear=50", Capture(services.ShowAchievementsUI));
	}

	[Fact]
	public void AScreenshotIsSharedWithTheTextAndLink() {
		Start();
		// Sharing before any screenshot was taken sends no image.
		Assert.Contains("image=none", Capture(ShareManager.instance.ShareDialogWithScreenShot));
		ShareManager.instance.TakeScreenShot();
		// One frame is run so the requested screenshot exists before sharing again.
		Engine.Frame();
		string log = Capture(ShareManager.instance.ShareDialogWithScreenShot);
		Assert.Contains("text=\"The Lock is Fun!\" link=market://details?id=com. image=720x1280", log);
		Assert.Contains("Share Result =========================== CLOSED", log);
	}

	[Fact]
	public void APictureIsDownloadedShownAtItsSizeAndReadyOnce() {
		Start();
		string png = Path.GetTempFileName();
		File.WriteAllBytes(png, new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 1, 44, 0, 0, 0, 50 });
		UIDownloadTexture download = Find<UIDownloadTexture>();
		download.URL = "file://" + png;
		Engine.Frame();
		// The load completes within that single frame, so the temporary file can already be
		// deleted.
		File.Delete(png);
		Assert.True(download.IsReady());
		Assert.Equal((300, 50), (download.targetTexture.width, download.targetTexture.height));
		// Opening the link view uses up the ready state, so the picture counts as ready only once.
		download.ActiveNewGameLink();
		Assert.True(download.mainObject.activeSelf);
		Assert.False(download.IsReady());
		download.CloseNewGameLink();
		Assert.False(download.mainObject.activeSelf);
	}

	[Fact]
	public void ABadAddressLogsItsErrorAndIsNotReady() {
		Start();
		UIDownloadTexture download = Find<UIDownloadTexture>();
		download.URL = "file:///no/such/picture.png";
		// A missing file logs an error naming it within one frame and leaves the picture not
		// ready.
		Assert.Contains("picture.png", Capture(() => Engine.Frame()));
		Assert.False(download.IsReady());
	}
}
