/*
 * Tests the entry-form models through their public members only: fitment copies, item-specific
 * name sets and renames, purchase line totals, inventory ledger quantities and the checked state
 * of the ship-to exclusion tree. Each test builds its objects from scratch, so no state passes
 * between tests.
 */
using System.Collections.Generic;
using System.Data;
using Common.Model;
using DataObject;
using Xunit;

namespace BackEnd.Tests.DataObject
{
    /// <summary>
    /// The 002 models behind the entry forms: fitment, item specifics, purchases, inventory and ship-to exclusions.
    /// </summary>
    public class EntryModelTests
    {
        [Fact]
        public void AFitmentIsSetReadAndDuplicatedWithoutItsInUseFlag()
        {
            var fitment = new FitmentDOType { IsInUse = true };
            fitment.SetProperty(FitmentProperty.Make, "Ford");
            fitment.SetProperty(FitmentProperty.FitmentComments, "rear");

            // The copy should keep every property that was set, leave unset ones null and start
            // with IsInUse false, even though the source had it true.
            var copy = FitmentDOType.DuplicateFrom(fitment);

            Assert.Equal("Ford", copy.GetProperty(FitmentProperty.Make));
            Assert.Equal("rear", copy.GetProperty(FitmentProperty.FitmentComments));
            Assert.Null(copy.GetProperty(FitmentProperty.Year));
            Assert.False(copy.IsInUse);
        }

        [Fact]
        public void ItemSpecificParentsAndChildrenAreSplitAndRenamesKeepTheStoredName()
        {
            var specific = new ItemSpecificsDOType { Name = "Colour" };
            // The children string is split on ";|;", and both the empty piece and the second
            // "Shade" drop out, leaving two names.
            specific.ExtractSetOfChildren("Shade;|;;|;Shade;|;Tone");
            specific.ExtractSetOfParents(null);

            Assert.Equal(new HashSet<string> { "Shade", "Tone" }, specific.Children);
            Assert.Empty(specific.Parents);

            // After two renames OldName still holds the first stored name and PreviousName holds
            // the name just before the last rename; renaming back to the stored name clears
            // OldName to an empty string.
            specific.Rename("Color");
            specific.Rename("Main Color");
            Assert.Equal("Colour", specific.OldName);
            Assert.Equal("Color", specific.PreviousName);
            specific.Rename("Colour");
            Assert.Equal("", specific.OldName);
        }

        [Fact]
        public void PurchaseLinesAreNumberedTotalledAndRenumberedOnDelete()
        {
            var purchase = new PurchaseDO();
            var changed = new List<string>();
            purchase.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            for (int i = 0; i < 3; i++)
                purchase.AddPurchaseTransactionRow();
            purchase.PurchaseTransactions[0].SubTotal = 10m;
            purchase.PurchaseTransactions[1].Quantity = 3;
            purchase.PurchaseTransactions[1].SubTotal = 10m;
            changed.Clear();

            // Index 5 is past the two remaining lines, so that delete must change nothing and
            // raise no further events.
            purchase.DeletePurchaseTransaction(0);
            purchase.DeletePurchaseTransaction(5);

            Assert.Equal(new[] { 0, 1 }, new[] { purchase.PurchaseTransactions[0].Sno, purchase.PurchaseTransactions[1].Sno });
            // The total of 4 means the untouched third line counts 3 less, so a new line starts
            // with quantity 1.
            Assert.Equal(4, purchase.TotalQuantity);
            Assert.Equal(10m, purchase.TotalSubTotal);
            // UnitCost is 10 / 3, rounded to two places.
            Assert.Equal(3.33m, purchase.PurchaseTransactions[0].UnitCost);
            Assert.Equal(new[] { "TotalQuantity", "TotalSubTotal" }, changed);
        }

        [Fact]
        public void APurchaseLineTakesItsProductFromTheSelectedRowOrTheGivenId()
        {
            var line = new PurchaseTransactionDO(new PurchaseDO());
            line.SetProductByID(42);
            Assert.Equal(42, line.ProductID);

            var products = new DataTable();
            products.Columns.Add("ProductID", typeof(long));
            products.Rows.Add(9L);
            // Selecting a row overwrites the ID set by SetProductByID with the row's ProductID
            // column.
            line.SelectedProduct = products.DefaultView[0];
            Assert.Equal(9, line.ProductID);
        }

        [Fact]
        public void InventoryQuantitiesFollowTheLedger()
        {
            var product = new ProductInventoryDO { QtyOpening = 10, QtyInwards = 5, QtyShippedReturned = 1, QtySold = 6, QtySoldAndShipped = 4, QtyScheduled = 2, QtyActive = 3 };

            // To ship is 6 sold minus 4 shipped, and in stock is 10 + 5 + 1 - 4 = 12.
            Assert.Equal(2, product.QtyToShip);
            Assert.Equal(12, product.QtyInStock);
            // Available is 12 - 2 scheduled - 3 active - 2 to ship = 5, and the next line shows it
            // can go negative.
            Assert.Equal(5, product.QtyAvailableToList);
            Assert.Equal(-1, new InventoryDO { QtyInStock = 10, QtyScheduled = 2, QtyActive = 5, QtyToShip = 4 }.QtyAvailableToList);
        }

        [Fact]
        public void CheckingAShipToLocationChecksEverythingBelowItButNotAbove()
        {
            var world = new ExcludeShipToLocationDO { Name = "Worldwide" };
            var europe = new ExcludeShipToLocationDO { Name = "Europe" };
            var france = new ExcludeShipToLocationDO { Name = "France" };
            world.Children.Add(europe);
            europe.Children.Add(france);

            world.IsChecked = true;
            Assert.True(france.IsChecked);

            // Unchecking a child does not clear its ancestors.
            france.IsChecked = false;
            Assert.True(europe.IsChecked);
            Assert.True(world.IsChecked);
        }
    }
}
