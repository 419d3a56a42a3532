/*
 * Shows only the buttons whose type is in a flag mask, and raises ButtonClicked with the type
 * parsed from the pressed button's Tag. Setting VisibleButtons walks the controls under panButtons
 * and hides the panel of each button that is not in the mask. The same walk records the visible
 * accept-type and cancel-type buttons, which AcceptButton and CancelButton return; both stay null
 * until VisibleButtons is first set.
 */
using System;
using System.Windows.Forms;

namespace GarraRa.UI.Controls
{
    public partial class Buttons : UserControl
    {
        private Button _acceptButton;
        private Button _cancelButton;
        private ButtonType _buttons = ButtonType.Cancel;
        public event ButtonClickedDelegate ButtonClicked;

        public Buttons()
        {
            InitializeComponent();
        }

        public void OnButtonClicked(ButtonType button)
        {
            if (ButtonClicked != null)
            {
                ButtonClicked(this, button);
            }    
        }

        public ButtonType VisibleButtons
        {
            get { return _buttons; }
            set
            {
                _buttons = value;
                UpdateButtons();
            }
        }

        private void UpdateButtons()
        {
            // Cleared first so that a button hidden by the new mask is no longer returned.
            _acceptButton = null;
            _cancelButton = null;
            UpdateButtons(panButtons);
        }

        private void UpdateButtons(Control control)
        {
            if (control is Button)
            {
                ButtonType type = GetButtonType((Button)control);
                // Example: with Ok|Cancel set, a button tagged Next gives 0, so its panel hides.
                bool visible = ((_buttons & type) != 0);

                ((Button)control).Parent.Visible = visible;
                if (visible)
                {
                    // If several accept types are visible, the last one visited wins, in Controls
                    // collection order.
                    if ((type & (ButtonType.Ok | ButtonType.Next | ButtonType.Finish)) != 0)
                    {
                        _acceptButton = (Button)control;
                    }

                    if ((type & (ButtonType.Cancel | ButtonType.Close)) != 0)
                    {
                        _cancelButton = (Button)control;
                    }                
                }
            }
            else
            {
                foreach (Control cont in control.Controls)
                {
                    UpdateButtons(cont);
                }
            }
        }

        private ButtonType GetButtonType(Button button)
        {
            // The Tag must hold an exact ButtonType name, or Enum.Parse throws.
            return (ButtonType) Enum.Parse(typeof(ButtonType), (string)button.Tag);
        }

        private void button_Click(object sender, EventArgs e)
        {
            ButtonType type = GetButtonType((Button)sender);
            OnButtonClicked(type);
        }

        public Button AcceptButton
        {
            get { return _acceptButton; }
        }

        public Button CancelButton
        {
            get { return _cancelButton; }
        }
    }
}
