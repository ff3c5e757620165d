/*
 * Builds the checkout and wires it into CashRegisterController. The shop holds the father, the
 * girl, a trolley of hidden goods, the cashier, the belt, the price texts and the package. A
 * hidden payment dialog and two hidden payment panels, terminal and cash, follow. Goods carry
 * their prices in ProductScript.m_Price, while the terminal keys and cash notes carry a key number
 * or face value in private fields set with Kit.Set. Everything created inactive stays out of reach
 * of click and look until the controller activates it.
 */
using CashRegister;
using Spine.Unity;
using UnityEngine;

namespace Player.Scenes
{
    public static class CashRegister
    {
        public static void Build()
        {
            CashRegisterController controller = Kit.Obj("CashRegisterController").AddComponent<CashRegisterController>();

            GameObject shop = Kit.Obj("Shop");
            SkeletonAnimation father = Kit.Skeleton("Father", SkeletonDataAsset.Placeholder("Father").Slot("Body"), shop.transform, -8, -2);
            // The trolley is a child of the father, so it moves with him, and the goods are in
            // turn children of the trolley.
            SkeletonAnimation trolley = Kit.Skeleton("Trolley", father.transform, -6.5f, -2);
            Kit.Set(controller, "m_Father", father);
            Kit.Set(controller, "m_Hippo", Kit.Skeleton("Girl", shop.transform, -8.5f, -3));
            Kit.Set(controller, "m_Trolley", trolley);
            // The cashier's placeholder data carries a GetPackage animation with an End event.
            Kit.Set(controller, "m_Cashier", Kit.Skeleton("Cashier", SkeletonDataAsset.Placeholder("Cashier").Anim("GetPackage", 1f, ("End", 0.5f)), shop.transform, 6, 0));
            Kit.Set(controller, "m_FatherMovePosition", Kit.Obj("FatherMove", shop.transform, -4, -2).transform);
            Kit.Set(controller, "m_HippoMovePosition", Kit.Obj("GirlMove", shop.transform, -5, -3).transform);
            Kit.Set(controller, "m_FatherEndPosition", Kit.Obj("FatherEnd", shop.transform, 1, -2).transform);
            Kit.Set(controller, "m_HippoEndPosition", Kit.Obj("GirlEnd", shop.transform, 0, -3).transform);
            Kit.Set(controller, "m_ProductFirstPosition", Kit.Obj("BeltStart", shop.transform, -1, 0).transform);
            Kit.Set(controller, "m_ProductSecondPosition", Kit.Obj("BeltEnd", shop.transform, 3, 0).transform);
            GameObject belt = Kit.Obj("Belt", shop.transform, 1, -0.5f);
            Kit.Renderer(belt, 5, 0.5f);
            Kit.Set(controller, "m_LentaScript", belt.AddComponent<LentaScript>());
            Kit.Set(controller, "m_Table", Goods(trolley.transform, "Table", 7));
            Kit.Set(controller, "m_Dish", Goods(trolley.transform, "Dish", 8));
            // Table and Dish are single items named as given; the kimonos are four items, Kimono0
            // to Kimono3, priced 18, 12, 11 and 15.
            Kit.Set(controller, "m_Kimono", Goods(trolley.transform, "Kimono", 18, 12, 11, 15));
            Kit.Set(controller, "m_Current", Text("Current", shop.transform, 4, 3));
            Kit.Set(controller, "m_Summary", Text("Summary", shop.transform, 6, 3));
            GameObject package = Kit.Obj("Package", shop.transform, 4.5f, -1);
            SpriteRenderer back = Kit.Renderer(Kit.Obj("back", package.transform, 4.5f, -1));
            // The back draws at sorting order 3 and the front at 5, so anything sorted at 4 is
            // drawn between them.
            back.sortingOrder = 3;
            SpriteRenderer front = Kit.Renderer(Kit.Obj("front", package.transform, 4.5f, -1.2f));
            front.sortingOrder = 5;
            Kit.Set(controller, "m_Package", package);
            Kit.Set(controller, "m_PackageBack", back);
            Kit.Set(controller, "m_PackageFront", front);
            Kit.Set(controller, "m_Shop", shop);

            GameObject dialog = Kit.Obj("Dialog");
            // Only the terminal button gets isTerminal set to true; the cash button keeps the
            // field's default.
            Kit.Set(Kit.Clickable("ButtonTerminal", dialog.transform, -2, 2).AddComponent<DialogButtonScript>(), "isTerminal", true);
            Kit.Clickable("ButtonCash", dialog.transform, 2, 2).AddComponent<DialogButtonScript>();
            // The dialog starts hidden, so "click ButtonTerminal" reports no object until the
            // controller shows it.
            dialog.SetActive(false);
            Kit.Set(controller, "m_Dialog", dialog);
            Kit.Set(controller, "m_Terminal", Terminal());
            Kit.Set(controller, "m_Cash", Cash());
        }

        /// <summary>
        /// One product type's goods in the trolley, hidden until the controller shows them.
        /// </summary>
        static ProductScript[] Goods(Transform trolley, string name, params int[] prices)
        {
            ProductScript[] goods = new ProductScript[prices.Length];
            for (int i = 0; i < prices.Length; i++)
            {
                // A lone item takes the plain name and several items are numbered; they stand 1.2
                // apart from x -7.5, giving -7.5, -6.3, -5.1 and -3.9 for the kimonos.
                GameObject item = Kit.Clickable(prices.Length == 1 ? name : name + i, trolley, -7.5f + i * 1.2f, 0, 0.8f);
                // The item is hidden before its ProductScript is added and stays hidden until the
                // controller shows it.
                item.SetActive(false);
                goods[i] = item.AddComponent<ProductScript>();
                goods[i].m_Price = prices[i];
            }
            return goods;
        }

        static TextMesh Text(string name, Transform parent, float x, float y)
        {
            TextMesh text = Kit.Obj(name, parent, x, y).AddComponent<TextMesh>();
            text.fontSize = 40;
            return text;
        }

        /// <summary>
        /// The card terminal: PIN, monitor, card and its slot, and twelve keys (0-9, 10 clears, 11 is OK).
        /// </summary>
        static GameObject Terminal()
        {
            GameObject terminal = Kit.Obj("Terminal");
            TerminalScript script = terminal.AddComponent<TerminalScript>();
            Kit.Set(script, "m_PinCodeTM", Text("PinCode", terminal.transform, -4, 3));
            Kit.Set(script, "m_TerminalMonitorTM", Text("Monitor", terminal.transform, 4, 4));
            Kit.Set(script, "m_TerminalMonitorSP", Kit.Renderer(Kit.Obj("MonitorScreen", terminal.transform, 4, 4), 3, 1));
            GameObject slot = Kit.Obj("CardSlot", terminal.transform, -1, -3);
            Kit.Renderer(slot);
            // The card is clickable and gets the slot's transform as its m_CardPosition.
            Kit.Set(Kit.Clickable("Card", terminal.transform, -6, -3).AddComponent<CardScript>(), "m_CardPosition", slot.transform);
            string[] names = { "Key0", "Key1", "Key2", "Key3", "Key4", "Key5", "Key6", "Key7", "Key8", "Key9", "KeyClear", "KeyOK" };
            // The keys form a three-column grid from (2.5, 2.5), 1.5 apart, with column key % 3
            // and row key / 3, so Key4 is at (4, 1) and KeyOK at (5.5, -2); m_Key is the key's
            // index in names.
            for (int key = 0; key < names.Length; key++)
                Kit.Set(Kit.Clickable(names[key], terminal.transform, 2.5f + key % 3 * 1.5f, 2.5f - key / 3 * 1.5f).AddComponent<TerminalButtonScript>(), "m_Key", key);
            terminal.SetActive(false);
            return terminal;
        }

        /// <summary>
        /// Cash: the notes, the till they go to, the hand that takes them, the change sample and the purse.
        /// </summary>
        static GameObject Cash()
        {
            GameObject cash = Kit.Obj("Cash");
            CashScript script = cash.AddComponent<CashScript>();
            Kit.Set(script, "m_PriceTM", Text("Price", cash.transform, -3, 4));
            Kit.Set(script, "m_ZnakTM", Text("Sign", cash.transform, -2, 4));
            Kit.Set(script, "m_CashTM", Text("Given", cash.transform, -1, 4));
            GameObject hand = Kit.Obj("Hand", cash.transform, 0, 4);
            Kit.Renderer(hand);
            Kit.Set(script, "m_Hand", hand);
            GameObject coin = Kit.Clickable("Coin", cash.transform, 8, 4, 0.5f);
            Kit.Set(script, "m_Sample", coin.AddComponent<OddMoneyScript>());
            Kit.Set(script, "m_Purse", Kit.Obj("Purse", cash.transform, 6, -4).transform);
            Kit.Set(script, "m_MoneySprite", Kit.Sprites("Money", 6));
            // One 2 by 1 till collider is shared by every note as its m_Collider.
            BoxCollider2D till = Kit.Obj("Till", cash.transform, 0, 1).AddComponent<BoxCollider2D>();
            till.size = new Vector2(2, 1);
            int[] values = { 5, 10, 50, 100 };
            for (int i = 0; i < values.Length; i++)
            {
                // Note5, Note10, Note50 and Note100 lie two units apart from x -7 at y -3.5, each
                // with its face value in m_Cash.
                MoneyScript note = Kit.Clickable("Note" + values[i], cash.transform, -7 + i * 2, -3.5f).AddComponent<MoneyScript>();
                Kit.Set(note, "m_Collider", till);
                Kit.Set(note, "m_Cash", values[i]);
            }
            cash.SetActive(false);
            return cash;
        }
    }
}
