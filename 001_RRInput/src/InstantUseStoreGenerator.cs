/*
 * Picks an instant-use item for the store from the serialized list through RRUtility.GetStoreItem,
 * casts it to InstantUseBase, and records each pick in a queue of the latest four.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InstantUseStoreGenerator : MonoBehaviour
{
    [SerializeField]
    List<StoreItemBase> ListOfAllInstantUseItems;
    public StoreItemBase LotteryTicket;
    public StoreItemBase SmallHealthItem;
    public StoreItemBase ReviveAllies;

    Queue<StoreItemBase> LastInstantUseItems = new Queue<StoreItemBase>();

    public StoreItemBase GetItemToPutInStore(RRPlayer player)
    {
        bool valid = false;
        // Only a starting value that is replaced inside the loop; an empty list throws here.
        InstantUseBase genInstantUseBase = (InstantUseBase)ListOfAllInstantUseItems[0];
        while (!valid)
        {
            //have a slight chance of generating the same instant use item back to back
            genInstantUseBase = (InstantUseBase)RRUtility.GetStoreItem(ListOfAllInstantUseItems);

            valid = true;
        }

        LastInstantUseItems.Enqueue(genInstantUseBase);

        // Keeps four entries: the fifth pick pushes out the oldest.
        if (LastInstantUseItems.Count > 4)
        {
            LastInstantUseItems.Dequeue();
        }

        return genInstantUseBase;
    }

}
