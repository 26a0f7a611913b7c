using Soomla.Store;

/// <summary>
/// The store's assets, handed to the store when it starts.
/// </summary>
public class StoreAssetImp : IStoreAssets
{
}
