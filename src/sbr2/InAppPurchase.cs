/*
 * Nine purchase ids, Gems1 to Gems6 then Start1 to Start3, valued 0 to 8.
 */
namespace zenvelin.sbr2
{
    public enum InAppPurchase { Gems1, Gems2, Gems3, Gems4, Gems5, Gems6, Start1, Start2, Start3 };
}
