namespace VoxelBusters.AssetStoreProductUtility.Internal
{
	internal class Constants: UnityEngine.MonoBehaviour
	{
		#region Constants

		internal const string  kCopyrights					= "Copyright © 2015 Voxel Busters Interactive LLP. All rights reserved.";
		internal const string  kButtonSkipVersion		 	= "Skip";
		internal const string  kButtonDownloadFromAssetStore= "Go To Asset Store";
		internal const string  kButtonDownloadFromOurServer	= "Download";
		#endregion
	}
}
