namespace MySoomla.Store {
    /// <summary>
    /// The store catalogue: currencies, goods, currency packs and categories.
    /// </summary>
    public interface IStoreAssets { }
}
