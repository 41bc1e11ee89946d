/*
 * Holds one folder row as change-notifying properties for a folder tree, plus its child folders.
 * Init fills the properties from a DataRow and builds a default filter fragment when the row's SQL
 * columns are empty. Changing IsExpanded or IsVisible after their first assignment sends a
 * SaveSettingsMessage through WeakReferenceMessenger.Default, keyed by a name built from the
 * Windows user name, view type, folder type, IsSystem and FolderId. The constructor's assignments
 * to IsExpanded and IsVisible count as those first assignments, so every later change is sent. The
 * ItemCount setter runs on the UI dispatcher and can hide or show the folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Windows;
using Common;
using Common.DataObject;
using Common.MessageTypes;
using CommunityToolkit.Mvvm.Messaging;
using DatabaseManager;
using DataObject;
using GlobalData;

namespace DataObject
{
    public class FolderDO : BaseDOType
    {
        #region Declarations

        private readonly ViewTypeEnum viewType;

        /// <summary>
        /// Readonly so the same collection instance stays in place for the object's lifetime; the
        /// SubFolders setter copies items into it instead of replacing it.
        /// </summary>
        private readonly MyObservableCollection<FolderDO> subFolders =
            MyObservableCollection<FolderDO>.CreateObservableCollection();
        private long folderId;
        private string title;
        private bool isTitleReadOnly;
        private FolderTypeEnum folderType;
        private FolderGroupEnum folderGroup;
        private long? parentFolderId;
        private bool isSystem;
        private bool isUser;
        private bool isRuleBased;
        private int displayOrder;
        private string sqlStatement;
        private string countSqlStatement;
        private DateTime dateCreated;
        /// <summary>
        /// Cached by GetExpansionStateSettingName and rebuilt on every SaveExpansionState call.
        /// </summary>
        public string ExpansionSettingName;
        /// <summary>
        /// Stays false until IsExpanded is first assigned; until then expansion changes are not
        /// saved.
        /// </summary>
        public bool ExpansionStateInitialized;
        /// <summary>
        /// Starts empty rather than null, so FolderCountVisibility reports Collapsed until a count
        /// is assigned.
        /// </summary>
        private string itemCount = "";
        private bool hideFolderIfCountIsZero;
        private long? btFolderId;
        private bool isExpanded;
        private bool isVisible;
        private string toolTip;
        private string visibilitySettingName;
        private bool visibilityStateInitialized;

        #endregion

        #region Constructors and Initializers

        public FolderDO(FolderTypeEnum folderType, ViewTypeEnum viewType)
        {
            this.folderType = folderType;
            this.viewType = viewType;
            SubFolders = MyObservableCollection<FolderDO>.CreateObservableCollection();
            // The field defaults to false, so this raises a change notification but sends no
            // message, because the initialized flag is only set after the save check.
            IsExpanded = true;
            IsVisible = true;
        }
        #endregion

        #region Accessor Properties

        public long FolderId
        {
            get => folderId;
            set => SetNotifyingProperty(ref folderId, value);
        }

        public string Title
        {
            get => title;
            set => SetNotifyingProperty(ref title, value);
        }

        public bool IsTitleReadOnly
        {
            get => isTitleReadOnly;
            set => SetNotifyingProperty(ref isTitleReadOnly, value);
        }

        public FolderTypeEnum FolderType
        {
            get => folderType;
            set => SetNotifyingProperty(ref folderType, value);
        }

        public ViewTypeEnum ViewType => viewType;

        public FolderGroupEnum FolderGroup
        {
            get => folderGroup;
            set => SetNotifyingProperty(ref folderGroup, value);
        }

        public long? ParentFolderID
        {
            get => parentFolderId;
            set => SetNotifyingProperty(ref parentFolderId, value);
        }

        public bool IsSystem
        {
            get => isSystem;
            set
            {
                // IsUser is kept as the negation of IsSystem here; assigning IsUser directly
                // afterwards can make the two agree.
                SetNotifyingProperty(ref isSystem, value);
                IsUser = !value;
            }
        }

        public bool IsUser
        {
            get => isUser;
            set => SetNotifyingProperty(ref isUser, value);
        }

        public bool IsRuleBased
        {
            get => isRuleBased;
            set => SetNotifyingProperty(ref isRuleBased, value);
        }

        public int DisplayOrder
        {
            get => displayOrder;
            set => SetNotifyingProperty(ref displayOrder, value);
        }

        public string SQLStatement
        {
            get => sqlStatement;
            set => SetNotifyingProperty(ref sqlStatement, value);
        }

        public string CountSQLStatement
        {
            get => countSqlStatement;
            set => SetNotifyingProperty(ref countSqlStatement, value);
        }

        public DateTime DateCreated
        {
            get => dateCreated;
            set => SetNotifyingProperty(ref dateCreated, value);
        }

        public long? BTFolderID
        {
            get => btFolderId;
            set => SetNotifyingProperty(ref btFolderId, value);
        }

        public MyObservableCollection<FolderDO> SubFolders
        {
            get => subFolders;
            set
            {
                // Clearing first means a null value leaves an empty collection; a notification is
                // raised in either case.
                subFolders.Clear();
                if (value != null)
                {
                    subFolders.AddRange(value);
                }

                OnPropertyChanged("SubFolders");
            }
        }

        public string ItemCount
        {
            get => itemCount;
            set
            {
                // Invoke blocks the calling thread until the UI thread has run the update, and
                // needs Application.Current to exist.
                Application.Current.Dispatcher.Invoke(() => {
                    SetNotifyingProperty(ref itemCount, value);
                    // Empty, whitespace or "0" hides the folder only when HideFolderIfCountIsZero
                    // is set, otherwise visibility is left alone; any other text, such as "12",
                    // shows it again, which also saves the visibility state if it changed.
                    if ((string.IsNullOrWhiteSpace(value)) || (value == "0"))
                    {
                        if (HideFolderIfCountIsZero == true)
                        {
                            IsVisible = false;
                        }
                    }
                    else
                    {
                        IsVisible = true;
                    }
                    // Both names are raised here because they are read by the view together with
                    // the count, and FolderCountVisibility is computed from ItemCount.
                    OnPropertyChanged("FolderCountVisibility");
                    OnPropertyChanged("HideFolderIfCountIsZero");
                });
                }
        }

        public bool HideFolderIfCountIsZero
        {
            get => hideFolderIfCountIsZero;
            set
            {
                SetNotifyingProperty(ref hideFolderIfCountIsZero, value);
                // Notifies IsVisible without changing it; the flag only takes effect the next time
                // ItemCount is assigned.
                OnPropertyChanged("IsVisible");
            }
        }

        public string FolderCountVisibility
        {
            get
            {
                // Returns the Visibility member name as a string; a count of "0" is not
                // whitespace, so it still gives Visible.
                if (string.IsNullOrWhiteSpace(ItemCount))
                {
                    return Visibility.Collapsed.ToString();
                }
                return Visibility.Visible.ToString();
            }
        }
    
        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                // Only a real change notifies, and only after the first assignment does it also
                // persist.
                if(isExpanded != value)
                {
                    SetNotifyingProperty(ref isExpanded, value);
                    if (ExpansionStateInitialized)
                    {
                        SaveExpansionState();
                    }
                }

                // The first assignment, from the constructor, marks the state initialized so later
                // assignments are persisted.
                if (!ExpansionStateInitialized)
                {
                    ExpansionStateInitialized = true;
                }
            }
        }

        public bool IsVisible
        {
            get => isVisible;
            set
            {
                if(isVisible != value)
                {
                    SetNotifyingProperty(ref isVisible, value);
                    if (visibilityStateInitialized)
                    {
                        SaveVisibilityState();
                    }
                }

                if (!visibilityStateInitialized)
                {
                    visibilityStateInitialized = true;
                }
            }
        }

        public string ToolTip
        {
            get => toolTip;
            set => SetNotifyingProperty(ref toolTip, value);
        }

        /// <summary>
        /// Constant false, so tooltips stay off regardless of ToolTip.
        /// </summary>
        public static bool ShowToolTips => false;

        #endregion


        #region Methods

        public void Init(DataRow drFolder)
        {
            // Convert.ToInt64 throws on DBNull, so FolderID, like IsSystem, IsRuleBased,
            // DisplayOrder and DateCreated below, must be present in the row.
            FolderId = Convert.ToInt64(drFolder["FolderID"]);
            Title = (drFolder["Title"] as string);
            // Enum.Parse is case-sensitive and throws for a name that is not a member; a null
            // column throws InvalidOperationException.
            FolderType = (FolderTypeEnum) Enum.Parse(typeof(FolderTypeEnum), drFolder["FolderType"] as string ?? throw new InvalidOperationException());
            string tablePrefix = string.Empty;
            // Only seller folders get a table prefix; every other type leaves it empty, so folder
            // 42 gets the default filter ".FolderID = 42".
            if (FolderType == FolderTypeEnum.eSeller)
            {
                tablePrefix = BaseSQLServerDatabaseManagerType.GetTablePrefix(TableNamesEnum.Listing);
            }
            else if (FolderType == FolderTypeEnum.eBuyer)
            {
                tablePrefix = string.Empty;
            }
            else if (FolderType == FolderTypeEnum.ePriceResearch)
            {
                tablePrefix = string.Empty;
            } else if (FolderType == FolderTypeEnum.Website)
            {
                tablePrefix = string.Empty;
            }
            // When the column is DBNull, ParentFolderID keeps whatever value it already had.
            if (drFolder["ParentFolderID"] != DBNull.Value)
            {
                ParentFolderID = Convert.ToInt64(drFolder["ParentFolderID"]);
            }

            // Also sets IsUser to the opposite value.
            IsSystem = Convert.ToBoolean(drFolder["IsSystem"]);
            IsRuleBased = Convert.ToBoolean(drFolder["IsRuleBased"]);
            DisplayOrder = Convert.ToInt32(drFolder["DisplayOrder"]);
            SQLStatement = drFolder["SQLStatement"] as string;
            // The default fragment is the table prefix, ".FolderID = " and the id, e.g. prefix P
            // and id 7 give "P.FolderID = 7".
            if (string.IsNullOrWhiteSpace(SQLStatement))
            {
                SQLStatement = tablePrefix + ".FolderID = " + FolderId;
            }
            CountSQLStatement = drFolder["CountSQLStatement"] as string;
            if (string.IsNullOrWhiteSpace(CountSQLStatement))
            {
                CountSQLStatement = tablePrefix + ".FolderID = " + FolderId;
            }

            // DateCreated converts with the current culture, while BTFolderID below uses the
            // invariant culture.
            DateCreated = Convert.ToDateTime(drFolder["DateCreated"]);
            if (drFolder["BTFolderID"] != DBNull.Value)
            {
                BTFolderID = Convert.ToInt64(drFolder["BTFolderID"], CultureInfo.InvariantCulture);
            }
        }

        public void SetExpansionStateSettingName()
        {
            // Parts are joined with underscores, so two folders share a key only if user, view,
            // type, IsSystem and id all match.
            ExpansionSettingName = SettingNameEnum.FolderExpansionState.ToString() + "_" + GlobalData.MainWindowViewModel.WindowsUserName + "_" + viewType.ToString() +
                              "_" + FolderType.ToString() + "_" + IsSystem.ToString() + "_" + FolderId.ToString();
        }

        /// <summary>
        /// Builds the name lazily on first use; later changes to FolderId or FolderType are not
        /// reflected until SetExpansionStateSettingName runs again.
        /// </summary>
        public string GetExpansionStateSettingName()
        {
            if (string.IsNullOrWhiteSpace(ExpansionSettingName))
            {
                SetExpansionStateSettingName();
            }

            return ExpansionSettingName;
        }

        internal void SaveExpansionState()
        {
            // A folder without children has nothing to expand, so its expansion state is never
            // saved.
            if ((SubFolders == null) || (SubFolders.Count == 0))
            {
                return;
            }

            // Rebuilt on each save so the key matches the current id and type.
            SetExpansionStateSettingName();
            SaveSettingsMessage saveSettingsMessage = new SaveSettingsMessage(ExpansionSettingName, IsExpanded.ToString());
            WeakReferenceMessenger.Default.Send(saveSettingsMessage);
        }

        public void SetVisibilitySettingName()
        {
            // Same key pattern as the expansion name but with the visibility setting prefix,
            // stored in its own field.
            visibilitySettingName = SettingNameEnum.FolderVisibilityState.ToString() + "_" + GlobalData.MainWindowViewModel.WindowsUserName + "_" + viewType.ToString() +
                                    "_" + FolderType.ToString() + "_" + IsSystem.ToString() + "_" + FolderId.ToString();
        }

        public void SaveVisibilityState()
        {
            // Unlike expansion, visibility is saved whether or not the folder has subfolders.
            SetVisibilitySettingName();
            SaveSettingsMessage saveSettingsMessage = new SaveSettingsMessage(visibilitySettingName, IsVisible.ToString());
            WeakReferenceMessenger.Default.Send(saveSettingsMessage);
        }
    }

    #endregion
}
