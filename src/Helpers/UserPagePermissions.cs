/*
 * Holds the fixed catalogue of page permission codes with their display labels. From it, a flat
 * list of every code is derived in the same order.
 */
using System.Collections.Generic;
using System.Linq;

namespace LOCALPOS.Helpers
{
    public sealed class UserPagePermissionDefinition
    {
        /// <summary>
        /// Both properties default to empty text, so an entry built without them holds no null.
        /// </summary>
        public string Code { get; init; } = "";
        public string DisplayName { get; init; } = "";
    }

    public static class UserPagePermissions
    {
        public static readonly IReadOnlyList<UserPagePermissionDefinition> Definitions = new List<UserPagePermissionDefinition>
        {
            new UserPagePermissionDefinition { Code = "SALES", DisplayName = "Satış İşlemi" },
            new UserPagePermissionDefinition { Code = "SUPPLIERS", DisplayName = "Tedarikçi" },
            new UserPagePermissionDefinition { Code = "NEW_PRODUCT", DisplayName = "Ürün Girişi" },
            new UserPagePermissionDefinition { Code = "CUSTOMERS", DisplayName = "Cariler" },
            new UserPagePermissionDefinition { Code = "STOCKS", DisplayName = "Stoklar" },
            new UserPagePermissionDefinition { Code = "BARCODE_PRINT", DisplayName = "Etiket Yazdır" },
            new UserPagePermissionDefinition { Code = "REPORTS", DisplayName = "Raporlar" },
            new UserPagePermissionDefinition { Code = "WORKPLACE", DisplayName = "İşletme" },
            new UserPagePermissionDefinition { Code = "PRICE_UPDATE", DisplayName = "Fiyat Güncelle" },
            new UserPagePermissionDefinition { Code = "SETTINGS", DisplayName = "Ayarlar" },
            new UserPagePermissionDefinition { Code = "EMPLOYEES", DisplayName = "Personel İşleri" },
        };

        /// <summary>
        /// This field is declared after Definitions because static fields initialise in text order.
        /// If it were moved above, Definitions would still be null here and type initialisation
        /// would fail. The array is built once and holds the eleven codes.
        /// </summary>
        public static readonly IReadOnlyCollection<string> AllCodes = Definitions.Select(x => x.Code).ToArray();
    }
}
