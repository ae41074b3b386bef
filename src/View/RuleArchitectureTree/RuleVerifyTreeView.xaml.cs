/*
 * A tree user control that exposes checked and unchecked handlers and a single-selection flag as
 * settable properties. The code here only stores these values, and its Loaded handler does
 * nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace PrileVex.AM.Rule.View.RuleArchitectureTree
{
    public partial class RuleArchitetureTree : UserControl
    {
        private RoutedEventHandler _checkedEvent;
        private RoutedEventHandler _uncheckedEvent;
        private bool _isSingleSelected;

        public RuleArchitetureTree()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This only holds the handler. Nothing in this code attaches it to any event.
        /// </summary>
        public RoutedEventHandler checkedEvent
        {
            get { return _checkedEvent; }
            set { _checkedEvent = value; }
        }

        public RoutedEventHandler uncheckedEvent
        {
            get { return _uncheckedEvent; }
            set { _uncheckedEvent = value; }
        }

        public bool isSingleSelected
        {
            get { return _isSingleSelected; }
            set { _isSingleSelected = value; }
        }

        private void tvRuleVerify_Loaded(object sender, RoutedEventArgs e)
        {

        }

    }
}
