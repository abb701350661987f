/*
 * Shows one DSListItem row per adapter reported by the logic layer, with each combo adapter's
 * member adapters nested as child rows under it. Initialize stores the logic layer and preferences
 * and subscribes one rebuild handler to both their change events, so the whole list is rebuilt
 * from scratch on either change.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using WELVEMEX_LogicLayer;

namespace WELVEMEX_Main.WACustomControls
{
    /// <summary>
    /// Interaction logic for DSList.xaml
    /// </summary>
    public partial class DSList : UserControl
    {   
        #region Constructors, Initializers, ConnectToEvents

        public DSList()
        {
            InitializeComponent();
        }

        private LogicLayer logic_ = null;
        private WAPreferences preferences_ = null;

        /// <summary>
        /// The rebuild handler reads both fields, so it depends on this call having been made
        /// first.
        /// </summary>
        public void Initialize(LogicLayer logic, WAPreferences preferences)
        {
            logic_ = logic;
            logic_.AdaptersChanged += new LogicLayer.AdaptersChangedEvent(LogicLayer_RadiosChanged);
            
            preferences_ = preferences;
            // Preference changes reuse the rebuild because ShowIndependentControls affects every
            // row and the column width.
            preferences_.Changed += new WAPreferences.PreferencesChangedEvent(LogicLayer_RadiosChanged);
        }

        #endregion

        protected void LogicLayer_RadiosChanged()
        {
            List<WELVEMEX_LogicLayer.IAdapter> adapters = logic_.Adapters;

            // Clearing first makes each rebuild replace the rows rather than append duplicates.
            stackDSListItems_.Children.Clear();

            foreach (WELVEMEX_LogicLayer.IAdapter adapter in adapters)
            {
                DSListItem dsListItem = new DSListItem(logic_, preferences_.ShowIndependentControls, adapter);

                // configure the root adapter
                if (adapter.GetAdapterType() == AdapterType.Combo)
                {
                    // get the child adapters
                    ComboAdapter ca = (ComboAdapter)adapter;

                    // add the child adapter ListItem a subitem 
                    foreach (IAdapter a in ca.Adapters)
                    {
                        DSListItem childItem = new DSListItem(logic_, preferences_.ShowIndependentControls, a);
                        // Combo members become child rows of the combo's row, not top-level rows.
                        dsListItem.Children.Add(childItem);
                        childItem.ShowActionColumn = preferences_.ShowIndependentControls;
                    }
                }
                stackDSListItems_.Children.Add(dsListItem);  
                dsListItem.ShowActionColumn = preferences_.ShowIndependentControls;
            }

            // A zero width hides the action column when independent controls are off, and Auto
            // sizes it to its content.
            columnAction_.Width = (preferences_.ShowIndependentControls) ? GridLength.Auto : new GridLength(0);
        }
    }
}
