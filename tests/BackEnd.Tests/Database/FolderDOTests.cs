using System;
using Common;
using DatabaseManager;
using DataObject;
using Xunit;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// FolderDO: loaded from its row, and its expanded state saved as a setting through the
    /// database manager's settings message.
    /// </summary>
    [Collection("Database")]
    public class FolderDOTests
    {
        private readonly SQLServerDatabaseManagerType db;

        public FolderDOTests(DatabaseFixture fixture)
        {
            db = fixture.Db;
        }

        [Fact]
        public void AFolderLoadsItsRowAndSavesItsExpandedState()
        {
            GlobalData.MainWindowViewModel.WindowsUserName = "tester";
            long folderID = TestRows.Insert(db, TableNamesEnum.Folders, "FolderID", "Title", "Folder F1", "FolderType", "eSeller", "IsSystem", false, "IsRuleBased", false, "DisplayOrder", 3, "DateCreated", DateTime.UtcNow, "ParentFolderID", 5L);
            var folder = new FolderDO(FolderTypeEnum.eSeller, ViewTypeEnum.LISTINGS);

            folder.Init(db.GetFolderByID(folderID).Rows[0]);
            folder.SubFolders.Add(new FolderDO(FolderTypeEnum.eSeller, ViewTypeEnum.LISTINGS));
            folder.IsExpanded = false;

            Assert.Equal("Folder F1", folder.Title);
            Assert.True(folder.IsUser);
            Assert.Equal(5L, folder.ParentFolderID);
            Assert.Equal("l.FolderID = " + folderID, folder.SQLStatement);
            string setting = "FolderExpansionState_tester_LISTINGS_eSeller_False_" + folderID;
            Assert.Equal(setting, folder.GetExpansionStateSettingName());
            Assert.Equal("False", db.GetSettingValue(setting));
        }
    }
}
