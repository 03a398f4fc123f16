// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security). Purchaser.cs imports
// the namespace but validates no receipts, so it holds one type only for the import to resolve.
namespace UnityEngine.Purchasing.Security
{
    public class CrossPlatformValidator
    {
    }
}
