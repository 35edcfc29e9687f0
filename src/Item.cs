/// <summary>
/// One slot of the shop or the sell list: ItemType 1 is a card, 2 a relic.
/// </summary>
public class Item
{
    public int ItemType;
    public CardView CardView;
    public RelicsView RelicsView;
    public ItemButton ItemButton;
    public bool IsSold;
    public int Price;

    public Item(int itemType, CardView cardView, RelicsView relicsView, ItemButton itemButton, bool isSold, int price)
    {
        ItemType = itemType;
        CardView = cardView;
        RelicsView = relicsView;
        ItemButton = itemButton;
        IsSold = isSold;
        Price = price;
    }
}
