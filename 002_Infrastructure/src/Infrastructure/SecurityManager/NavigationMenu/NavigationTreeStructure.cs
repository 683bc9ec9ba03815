/*
 * Menu tree for sign-in. Each node has a name, caption, optional url and children, and the
 * complete menu holds two groups with leaf screens.
 */
using System.Collections.Generic;

namespace Infrastructure.SecurityManager.NavigationMenu
{
    public class NavigationTreeNode
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public string? Url { get; set; }
        /// <summary>
        /// Starts empty, so leaves have no null Children and the nested Children = { ... }
        /// initializers below add into this list.
        /// </summary>
        public List<NavigationTreeNode> Children { get; set; } = new();
    }

    /// <summary>
    /// The menu handed out at sign-in: the screens this program serves, by group.
    /// </summary>
    public static class NavigationTreeStructure
    {
        /// <summary>
        /// Builds a new list on every call, so a caller that changes its copy leaves later callers
        /// unaffected.
        /// </summary>
        public static List<NavigationTreeNode> GetCompleteMenuNavigationTreeNode() => new()
        {
            new NavigationTreeNode
            {
                Name = "Inventory", Caption = "انبار",
                Children = { new NavigationTreeNode { Name = "KalaInventory", Caption = "موجودی کالا", Url = "/KalaInventory/KalaInventory" } }
            },
            new NavigationTreeNode
            {
                Name = "Accounting", Caption = "حسابداری",
                Children =
                {
                    new NavigationTreeNode { Name = "LedgerDetail", Caption = "دفتر حساب تفصیلی", Url = "/LedgerDetail/LedgerDetail" },
                    new NavigationTreeNode { Name = "ReceiptVoucher", Caption = "قبض دریافت", Url = "/ReceiptVoucher/ReceiptVoucher" }
                }
            }
        };
    }
}
