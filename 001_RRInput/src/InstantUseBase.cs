/// <summary>
/// A store item used up the moment it is bought (food, nitro refills, revives).
/// </summary>
public abstract class InstantUseBase : StoreItemBase
{
    protected override void GiveItemToPlayer(RRPlayer player)
    {
        ApplyInstantUseToPlayer(player);
    }

    protected virtual void ApplyInstantUseToPlayer(RRPlayer player)
    {
    }
}
