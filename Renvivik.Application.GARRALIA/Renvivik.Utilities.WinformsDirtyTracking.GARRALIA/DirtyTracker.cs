/*
 * Records a value for each control at construction and, on demand, compares it with Equals against
 * the control's current value. MarkAsClean makes the current values the new baseline. Controls
 * added after construction are never tracked.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Renvivik.Utilities.WinformsDirtyTracking.GARRALIA
{
    // Tracks the value of every input control on a form, nested ones too, against the value it had when last clean
    public class DirtyTracker
    {
        private readonly Dictionary<Control, object> _cleanValues = new Dictionary<Control, object>();

        private void TrackControls(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                // Controls of any other type are not recorded, but their children are still
                // searched.
                if (control is TextBoxBase || control is CheckBox || control is ListControl)
                {
                    _cleanValues[control] = ValueOf(control);
                }
                TrackControls(control);
            }
        }

        private static object ValueOf(Control control)
        {
            switch (control)
            {
                case CheckBox checkBox:
                    return checkBox.Checked;
                case ListControl listControl:
                    // A list compares by selected index only, so a rebound list that keeps the
                    // same index counts as unchanged.
                    return listControl.SelectedIndex;
                default:
                    return control.Text;
            }
        }

        public bool IsDirty => GetListOfDirtyControls().Count > 0;

        public void MarkAsClean()
        {
            // The keys are copied first so the dictionary is not written to while its own key
            // collection is being enumerated.
            foreach (var control in _cleanValues.Keys.ToList())
            {
                _cleanValues[control] = ValueOf(control);
            }
        }

        public void RemoveControlFromTracking(Control control)
        {
            _cleanValues.Remove(control);
        }

        public List<Control> GetListOfDirtyControls()
        {
            // Boxed bools and ints compare by value under Equals, and strings compare by content.
            return _cleanValues.Where(tracked => !Equals(tracked.Value, ValueOf(tracked.Key))).Select(tracked => tracked.Key).ToList();
        }

        public DirtyTracker(Form form)
        {
            TrackControls(form);
        }
    }
}
