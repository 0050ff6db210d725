// Stand-in for Unity IAP (UnityEngine.Purchasing): only the ProductType enum, which IapProduct keeps.
namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
}
