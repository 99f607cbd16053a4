/*
 * Immutable record of an item id with its buy and sell prices; ToString prints them as
 * ShopItem(id: buy, sell).
 */
namespace Game
{
    public readonly struct ShopItem
    {
        public ShopItem(int itemId, int buyPrice, int sellPrice)
        {
            ItemId = itemId;
            BuyPrice = buyPrice;
            SellPrice = sellPrice;
        }

        public int ItemId { get; }
        public int BuyPrice { get; }
        public int SellPrice { get; }
        public override string ToString() => "ShopItem(" + ItemId + ": " + BuyPrice + ", " + SellPrice + ")";
    }
}
