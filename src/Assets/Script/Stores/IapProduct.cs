/*
 * Serializable product entry that pairs the Apple and Android store identifiers and purchase type
 * with the value it grants and the Text fields that display its value and price.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

/// <summary>
/// Iap product class.
/// </summary>
[System.Serializable]
public class IapProduct
{
    [Header("Base Infomation")]
    public string name;
    public int itemValue;

    [Header("Product Infomation")]
    public string appleId;
    public string androidId;
    public ProductType productType;

    [Header("UI")]
    public Text textValue;
    public Text textPrice;
}
