/*
 * Exercises a call's materials through MaterialsController (list, add, update, remove) and the
 * equipment-exchange pages, then checks what was stored directly in the database. The small
 * helpers read an item's allocation per bin, a laser serial's substatus and a report's material
 * total, build a new Material to post, and turn a refused request into its HTTP response. Each
 * test runs inside one TechRequest. The page tests call WebForms handlers by name through
 * TestWeb.Call, in the order a request would run them, and read the page's controls with
 * TestWeb.Field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.UI.WebControls;
using prirorel.RemoteTechObj;
using prirorel.RemoteTechWS;
using prirorel.ServerBLObjects;
using RT.UI.Controllers;
using Xunit;
using static RemoteTech.Tests.TestDb;
using static RemoteTech.Tests.TestWeb;

namespace RemoteTech.Tests
{
    /// <summary>
    /// A call's materials and equipment exchanges (db/44-materials.sql, db/54-demo-materials.sql)
    /// for tech1: truck bin 2 holds TONER-X (2, a supply, list price 40), ROLLER-X (3, a part, 22.50
    /// at customer 1's price level) and the serialized LASER-X (1400, 135 at the price level) with
    /// LSR1400-1402, LSR1402 used on call 2 (bin line 1400); bill code 1 bills parts, not supplies;
    /// the customer's location keeps 2 TONER-X on site (bin 1401); exchanges go to warehouse 1400.
    /// </summary>
    public class MaterialsTests
    {
        /// <summary>
        /// Reads the quantity reserved for the item in the given warehouse or bin; the tests pass
        /// bin IDs such as truck bin 2 or on-site bin 1401. For example, adding one ROLLER-X from
        /// bin 2 makes Allocated(3, 2) equal 1.
        /// </summary>
        static double Allocated(int itemID, int warehouseID) =>
            ReadDouble("SELECT Allocated FROM ICItemWarehouses WHERE ItemID = " + itemID + " AND WarehouseID = " + warehouseID);

        /// <summary>
        /// COALESCE turns a null substatus into "", so a released serial reads "" and an allocated
        /// one reads "A". Only serials of item 1400 (LASER-X) are looked up.
        /// </summary>
        static string Substatus(string serial) =>
            ReadString("SELECT COALESCE(Substatus, '') FROM ICSerialNumbers WHERE ItemID = 1400 AND SerialNumber = '" + serial + "'");

        /// <summary>
        /// Reads the material total of the call's report, which adding, updating and removing lines
        /// recalculate.
        /// </summary>
        static double MaterialAmount(int callID) =>
            ReadDouble("SELECT MaterialAmount FROM SCQReports WHERE CallID = " + callID);

        /// <summary>
        /// Builds a new line with delivery method 1 and empty price and amount, leaving the
        /// controller to fill both in. A usage of 2 makes the line a pre-order. A bin of 0 with a
        /// serial number leaves the bin to be found from the serial.
        /// </summary>
        static Material NewMaterial(int itemID, double quantity, int binID, string serial = "", int usage = 1) =>
            new Material
            {
                ItemID = itemID, Quantity = quantity, BinID = binID, SerialNumber = serial, UsageStatusID = usage,
                DeliveryMethodID = 1, Price = new CurrencyAmount(), Amount = new CurrencyAmount()
            };

        /// <summary>
        /// Requires the action to throw HttpResponseException and returns its response, so a test
        /// can check the status code and the reason phrase.
        /// </summary>
        static HttpResponseMessage Refusal(Action action) => Assert.Throws<HttpResponseException>(action).Response;

        /// <summary>A call page of the request's CallID as DGPDAPage_Call.OnLoad leaves it (the session
        /// already knows the browser is no BlackBerry, which setControlFocus asks).</summary>
        static T CallPage<T>(TechRequest r) where T : System.Web.UI.Page, new()
        {
            r.Context.Session["IsBlackBerry"] = false;
            T page = r.Page<T>();
            // Reads the CallID hidden value before ReloadCall runs, since ReloadCall loads the
            // call through that value.
            Call(page, "acquireHiddenValues", new object[] { new[] { "CallID" } });
            Call(page, "ReloadCall");
            return page;
        }

        // ---- The API jobs ------------------------------------------------------------

        [Fact]
        public void ListAndViewTheMaterialsOfAnOpenAndAnInvoicedCall()
        {
            using (var r = new TechRequest())
            {
                var materials = r.Controller<MaterialsController>();
                // Call 2's line with bin row 1400 is the LASER-X with serial LSR1402.
                Material laser = materials.Get(2).Single(m => m.CallMaterialBinID == 1400);
                // One laser at the price level of 135 comes to 135 and is billed, because bill
                // code 1 bills parts.
                Assert.Equal("LASER-X/LSR1402/1/TRUCK1 - TRUCK1/135/135/True", string.Join("/", laser.Item, laser.SerialNumber,
                    laser.Quantity, laser.WarehouseBin, laser.Price.Amount, laser.Amount.Amount, laser.Bill));
                // Fetching one line by call ID and bin ID gives the same server detail as the line
                // taken from the list.
                Assert.Equal(laser.ServerDetailID, materials.Get(2, 1400).ServerDetailID);

                // The invoiced call SC0900 (report 1000 of db/50-demo-calls.sql).
                Material invoiced = Assert.Single(materials.Get(-1000));
                Assert.Equal("ROLLER-X 1 30 True", invoiced.Item + " " + invoiced.Quantity + " " + invoiced.Amount.Amount + " " + invoiced.Bill);

                // ItemsController must return the same lines, in the same order, as
                // MaterialsController.
                Assert.Equal(materials.Get(2).Select(m => m.CallMaterialBinID), r.Controller<ItemsController>().Get(2).Select(m => m.CallMaterialBinID));
            }
        }

        [Fact]
        public void AddAnItemFromTheTruckPricesBillsAndAllocatesIt()
        {
            using (var r = new TechRequest())
            {
                // AvailableBins returns a dictionary whose "Bins" entry maps bin ID to BinInfo;
                // asked with call 0, it offers truck bin 2.
                var bins = (Dictionary<int, BinInfo>)r.Controller<CallsController>().AvailableBins(0)["Bins"];
                Assert.Equal("TRUCK1", bins[2].Bin);

                // Post returns every line of call 1. The roller is picked by item ID because call
                // 1 already has a toner line.
                Material roller = r.Controller<MaterialsController>().Post(1, NewMaterial(3, 1, 2)).Single(m => m.ItemID == 3);

                // 1 × 22.5 = 22.5, and the line is billed because the roller is a part.
                Assert.Equal("1/22.5/22.5/True", string.Join("/", roller.Quantity, roller.Price.Amount, roller.Amount.Amount, roller.Bill));
                Assert.Equal(1, Allocated(3, 2));
                // The report's material total is recalculated: the toner line of call 1 (45) and this one.
                Assert.Equal(ReadDouble("SELECT SUM(AmountHome) FROM SCQReportMaterials WHERE CallID = 1"), MaterialAmount(1));
                Assert.Equal(22.5, ReadDouble("SELECT AmountHome FROM SCQReportMaterials WHERE CallID = 1 AND ItemID = 3"));
            }
        }

        [Fact]
        public void AddASerializedItemBySerialNumberAllocatesTheSerial()
        {
            using (var r = new TechRequest())
            {
                // Bin 0 with serial LSR1400: the controller finds the truck bin that holds this
                // serial.
                Material laser = r.Controller<MaterialsController>().Post(1, NewMaterial(1400, 1, 0, "LSR1400")).Single(m => m.ItemID == 1400);

                // The line ends up in bin 2 at the price level of 135 and is billed.
                Assert.Equal("LSR1400/2/135/True", string.Join("/", laser.SerialNumber, laser.BinID, laser.Price.Amount, laser.Bill));
                // The "A" substatus marks LSR1400 as taken.
                Assert.Equal("A", Substatus("LSR1400"));
                // Two lasers are now reserved in bin 2: LSR1402 on call 2 and LSR1400 on this
                // call.
                Assert.Equal(2, Allocated(1400, 2));
            }
        }

        [Fact]
        public void AddFromTheOnSiteStockOfTheCallWithoutBillingASupply()
        {
            using (var r = new TechRequest())
            {
                // With call 1, the only bin offered is the customer's on-site bin, ACME-CAB.
                Dictionary<string, object> available = r.Controller<CallsController>().AvailableBins(1);
                Assert.Equal("ACME-CAB", Assert.Single(((Dictionary<int, BinInfo>)available["Bins"]).Values).Bin);
                // The "Stock" entry maps item ID to a map of bin ID to stock; TONER-X (item 2) has
                // 2 in bin 1401.
                var stock = (Dictionary<int, Dictionary<int, StockInfo>>)available["Stock"];
                Assert.Equal(2, ((StandardStockInfo)stock[2][1401]).WarehouseQuantity);

                // The line is picked by bin 1401, because call 1 already has toner from another
                // bin.
                Material toner = r.Controller<MaterialsController>().Post(1, NewMaterial(2, 1, 1401)).Single(m => m.BinID == 1401);

                // Bill code 1 does not cover supplies: priced at the list price, not billed.
                Assert.Equal("40/0/False", string.Join("/", toner.Price.Amount, toner.Amount.Amount, toner.Bill));
                // Only the on-site bin is reserved, not the truck.
                Assert.Equal(1, Allocated(2, 1401));
            }
        }

        [Fact]
        public void UpdateALineQuantityPriceAndSerialNumber()
        {
            using (var r = new TechRequest())
            {
                var materials = r.Controller<MaterialsController>();
                Material roller = materials.Post(1, NewMaterial(3, 1, 2)).Single(m => m.ItemID == 3);

                roller.Quantity = 2;
                // Posting with the line's bin ID updates that line instead of adding one: 2 × 22.5
                // = 45, and the reservation follows the new quantity.
                roller = materials.Post(1, roller.CallMaterialBinID, roller);
                Assert.Equal("2/22.5/45", string.Join("/", roller.Quantity, roller.Price.Amount, roller.Amount.Amount));
                Assert.Equal(2, Allocated(3, 2));

                // Feature 35's EditPrice option is switched on before the price is changed; with
                // it, the new price holds and 2 × 20 = 40.
                SetGlobalFeatureOption(35, "EditPrice", "1");
                roller.Price.Amount = 20;
                roller = materials.Post(1, roller.CallMaterialBinID, roller);
                Assert.Equal("20/40", string.Join("/", roller.Price.Amount, roller.Amount.Amount));

                Material laser = materials.Get(2, 1400);
                laser.SerialNumber = "LSR1401";
                // Changing the serial on call 2's laser line moves the "A" substatus from LSR1402
                // to LSR1401, so LSR1402 reads "".
                laser = materials.Post(2, 1400, laser);
                Assert.Equal("LSR1401", laser.SerialNumber);
                Assert.Equal("A/", Substatus("LSR1401") + "/" + Substatus("LSR1402"));
            }
        }

        [Fact]
        public void RemoveALineReleasesItsSerialNumber()
        {
            using (var r = new TechRequest())
            {
                var materials = r.Controller<MaterialsController>();
                // RemoveItem returns the lines that are left on the call.
                Material[] left = materials.RemoveItem(2, materials.Get(2, 1400));

                Assert.DoesNotContain(left, m => m.CallMaterialBinID == 1400);
                // Removing the line releases its serial: the substatus is cleared, nothing stays
                // reserved in bin 2, the serial check answers 2 for LSR1402, and call 2's report
                // total falls to 0.
                Assert.Equal("", Substatus("LSR1402"));
                Assert.Equal(0, Allocated(1400, 2));
                Assert.Equal(2, SBL_Inventory.CheckTechSerializedInventory(1, 1400, "LSR1402", 2));
                Assert.Equal(0, MaterialAmount(2));
            }
        }

        // ---- The equipment exchange pages --------------------------------------------

        [Fact]
        public void ExchangeListChecksTheWarehouseAndQuickAddsTheCallsEquipment()
        {
            using (var r = new TechRequest(url: "http://localhost/online/pequipexchange.aspx?CallID=1"))
            {
                // With MoveOrderWarehouseID set to 0, the page disables quick add and shows a
                // warning.
                DG.DB.Connection.Execute("UPDATE CoRegValues SET Value = '0' WHERE Name = 'MoveOrderWarehouseID'");
                pequipexchange page = CallPage<pequipexchange>(r);
                Call(page, "Page_Load", null, EventArgs.Empty);
                Assert.False(Field<Button>(page, "btnQuickAddEquipment").Enabled);
                Assert.NotEqual("", Field<Label>(page, "lblWarningMsg").Text);

                // With the exchange warehouse 1400 set, quick add is enabled and the call's
                // equipment EQ1001 is put into the number box.
                DG.DB.Connection.Execute("UPDATE CoRegValues SET Value = '1400' WHERE Name = 'MoveOrderWarehouseID'");
                page = CallPage<pequipexchange>(r);
                Call(page, "Page_Load", null, EventArgs.Empty);
                Assert.True(Field<Button>(page, "btnQuickAddEquipment").Enabled);
                Assert.Equal("EQ1001", Field<TextBox>(page, "txtEquipmentNumber").Text);

                // Quick add writes a move-order line for equipment 1 and redirects to that line's
                // detail page.
                Call(page, "btnQuickAddEquipment_Click", null, EventArgs.Empty);

                // The new line's CallMaterialBinID is found by joining its bin row to the material
                // row flagged MoveOrderDetail = 1 for equipment 1; the redirect must carry this
                // ID.
                int binID = (int)ReadDouble("SELECT mb.CallMaterialBinID FROM SCQReportMaterialBins mb INNER JOIN SCQReportMaterials m ON m.CallID = mb.CallID AND m.DetailID = mb.DetailID WHERE m.CallID = 1 AND m.MoveOrderDetail = 1 AND m.EquipmentID = 1");
                Assert.EndsWith("pequipexchangedetail.aspx?id=" + binID + "&CallID=1", r.Context.Response.RedirectLocation);
                var order = new MoveOrder { CallID = 1 };
                // LoadMoveOrderDetails fills the order, passed by ref, with the call's stored
                // move-order details.
                new SBL_Call().LoadMoveOrderDetails(ref order);
                MoveOrderDetail detail = Assert.Single(order.Details);
                // The line goes from the customer's location to the exchange warehouse.
                Assert.Equal("EQ1001/SN1001/Acme Offices - Floor 2/Equipment exchange warehouse",
                    string.Join("/", detail.EquipmentNumber, detail.SerialNumber, detail.SrcLocation, detail.DestLocation));
            }
        }

        [Fact]
        public void ExchangeDetailAddsALinkedLineUpdatesItsRemarksAndDeletesIt()
        {
            using (var r = new TechRequest(url: "http://localhost/online/pequipexchangedetail.aspx?CallID=1&eq=EQ1001&fe=EQ1401"))
            {
                // A move-order line for EQ1001 must exist first, so that the line added for EQ1401
                // from the query can be linked to it.
                new SBL_Call().AddMoveOrderDetail(1, "EQ1001", "", "");

                pequipexchangedetail page = CallPage<pequipexchangedetail>(r);
                Call(page, "Page_Load", null, EventArgs.Empty);
                // The page shows the source, the destination, the preset remarks and EQ1001 as the
                // linked equipment.
                Assert.Equal("Demo company stock/Acme Offices - Floor 2/Copy room/EQ1001", string.Join("/",
                    Field<Label>(page, "lblSrcLocation").Text, Field<Label>(page, "lblDestLocation").Text,
                    Field<TextBox>(page, "txtLocationRemarks").Text, Field<Label>(page, "lblLinkedEquipNumber").Text));
                Field<TextBox>(page, "txtLocationRemarks").Text = "Beside the window";
                Call(page, "btnOK_Click", null, EventArgs.Empty);
                Assert.EndsWith("pequipexchange.aspx?CallID=1", r.Context.Response.RedirectLocation);

                var order = new MoveOrder { CallID = 1 };
                new SBL_Call().LoadMoveOrderDetails(ref order);
                // The added line is found by its equipment number; it carries the link to EQ1001
                // and the remarks typed before OK.
                MoveOrderDetail linked = order.Details.Single(d => d.EquipmentNumber == "EQ1401");
                Assert.Equal("EQ1001/Beside the window", linked.LinkedEquipNumber + "/" + linked.LocationRemarks);

                page = EditPage(r, linked.CallMaterialBinID);
                Field<TextBox>(page, "txtLocationRemarks").Text = "On the desk";
                Call(page, "btnOK_Click", null, EventArgs.Empty);
                // Editing stores the remarks in DestLocationRemarks.
                Assert.Equal("On the desk", ReadString("SELECT DestLocationRemarks FROM SCQReportMaterials WHERE CallID = 1 AND EquipmentID = 1401"));

                page = EditPage(r, linked.CallMaterialBinID);
                // With chkDelete checked, OK deletes the line.
                Field<CheckBox>(page, "chkDelete").Checked = true;
                Call(page, "btnOK_Click", null, EventArgs.Empty);
                Assert.Equal(0, ReadDouble("SELECT COUNT(*) FROM SCQReportMaterials WHERE CallID = 1 AND EquipmentID = 1401"));
            }
        }

        /// <summary>
        /// Opens the detail page on an existing line. It reads the three hidden values, then
        /// overwrites the bin ID hidden value with the line to edit, and only then calls LoadUI,
        /// which fills the controls from that line. If the order were reversed, LoadUI would load
        /// the line from the old hidden value.
        /// </summary>
        static pequipexchangedetail EditPage(TechRequest r, int callMaterialBinID)
        {
            pequipexchangedetail page = CallPage<pequipexchangedetail>(r);
            Call(page, "acquireHiddenValues", new object[] { new[] { "_iCallMaterialBinID", "_sLinkedEquipmentNumber", "_sEquipNumber" } });
            Call(page, "setPageHiddenValue", "_iCallMaterialBinID", callMaterialBinID.ToString());
            Call(page, "LoadUI");
            return page;
        }

        // ---- The rules ------------------------------------------------------------------------

        [Theory]
        [InlineData(3, 3, "", "1", "ITEM_NOT_FOUND")]           // more than truck bin 2 holds (2)
        [InlineData(1400, 1, "LSR1402", "1", "ITEM_NOT_FOUND")] // a serial number allocated to call 2
        [InlineData(9999, 1, "", "1", "APPLICATION_ERROR")]     // an unknown item (AddItem does not read AllowUnknownMaterials)
        public void AnItemTheTruckCannotGiveIsRefusedWith409(int itemID, double quantity, string serial, string allowUnknown, string reason)
        {
            using (var r = new TechRequest())
            {
                // Feature 34's Enabled option is set from the data, "1" in each row.
                SetGlobalFeatureOption(34, "Enabled", allowUnknown);
                // Every row posts to truck bin 2 of call 1.
                HttpResponseMessage response = Refusal(() => r.Controller<MaterialsController>().Post(1, NewMaterial(itemID, quantity, 2, serial)));

                // The refusal is a 409 whose reason phrase names the cause, and no line for the
                // item is written.
                Assert.Equal(HttpStatusCode.Conflict, response.StatusCode);
                Assert.Equal(reason, response.ReasonPhrase);
                Assert.Equal(0, ReadDouble("SELECT COUNT(*) FROM SCQReportMaterials WHERE CallID = 1 AND ItemID = " + itemID));
            }
        }

        [Fact]
        public void RemovingALineGivesItsStockBack()
        {
            using (var r = new TechRequest())
            {
                var materials = r.Controller<MaterialsController>();
                Material roller = materials.Post(1, NewMaterial(3, 2, 2)).Single(m => m.ItemID == 3);
                // With two rollers on call 1, CheckTechInventory for item 3 in bin 2 answers 0.
                // After the removal it answers 2 and nothing stays reserved.
                Assert.Equal(0, SBL_Inventory.CheckTechInventory(1, 3, 2, 2));

                materials.RemoveItem(1, roller);

                Assert.Equal(2, SBL_Inventory.CheckTechInventory(1, 3, 2, 2));
                Assert.Equal(0, Allocated(3, 2));
            }
        }

        [Fact]
        public void ARightSwitchedOffAnswers403()
        {
            using (var r = new TechRequest(url: "http://localhost/online/pequipexchange.aspx?CallID=1"))
            {
                // A needed material is a pre-order, which ExtendedInventorySupport.AllowPreOrder ("0") refuses.
                HttpResponseMessage response = Refusal(() => r.Controller<MaterialsController>().Post(1, NewMaterial(3, 1, 2, usage: 2)));
                // The refusal is a 403 with INSUFFICIENT_RIGHTS as its reason phrase.
                Assert.Equal(HttpStatusCode.Forbidden, response.StatusCode);
                Assert.Equal("INSUFFICIENT_RIGHTS", response.ReasonPhrase);

                // With feature 17's Enabled option off, the exchange page's OnLoad answers 403.
                SetGlobalFeatureOption(17, "Enabled", "0");
                pequipexchange page = r.Page<pequipexchange>();
                Call(page, "OnLoad", EventArgs.Empty);
                Assert.Equal(403, r.Context.Response.StatusCode);
            }
        }
    }
}
