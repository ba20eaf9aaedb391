// Stand-in for the outside TornemexProgressWPF assembly: ProgressRing, a busy/percent indicator (a ProgressBar
// with a message over it). Every method may be called from any thread; it runs on the control's dispatcher.
using System;
using System.Windows;
using System.Windows.Controls;

namespace TornemexProgressWPF
{
    public class ProgressRing : UserControl
    {
        private ProgressBar _bar;
        private TextBlock _text;
        private string _message = "";
        private volatile int _percent;

        /// <summary>Builds the visual: a ProgressBar with a centred TextBlock over it.</summary>
        public void Create()
        {
            if (!Dispatcher.CheckAccess()) { Dispatcher.Invoke(new Action(Create)); return; }
            _bar = new ProgressBar { Minimum = 0, Maximum = 100, MinHeight = 16, IsIndeterminate = true };
            _text = new TextBlock
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                TextTrimming = TextTrimming.CharacterEllipsis,
                FontSize = 11
            };
            var grid = new Grid();
            grid.Children.Add(_bar);
            grid.Children.Add(_text);
            Content = grid;
        }

        public void Show()
        {
            if (!Dispatcher.CheckAccess()) { Dispatcher.Invoke(new Action(Show)); return; }
            Visibility = Visibility.Visible;
        }

        public void Hide()
        {
            if (!Dispatcher.CheckAccess()) { Dispatcher.Invoke(new Action(Hide)); return; }
            Visibility = Visibility.Collapsed;
        }

        /// <summary>Busy state with no known end, showing text.</summary>
        public void SetTextIntermidate(string text)
        {
            if (!Dispatcher.CheckAccess()) { Dispatcher.Invoke(new Action(() => SetTextIntermidate(text))); return; }
            if (_bar == null) Create();
            _message = text ?? "";
            _bar.IsIndeterminate = true;
            _text.Text = _message;
            ToolTip = _message;
        }

        /// <summary>Determinate state at percent (0-100), shown after the last message.</summary>
        public void SetProgressPercent(int percent)
        {
            if (!Dispatcher.CheckAccess()) { Dispatcher.Invoke(new Action(() => SetProgressPercent(percent))); return; }
            if (_bar == null) Create();
            _percent = percent;
            _bar.IsIndeterminate = false;
            _bar.Value = Math.Max(0, Math.Min(100, percent));
            _text.Text = (_message + " " + percent + "%").Trim();
            ToolTip = _text.Text;
        }

        /// <summary>The last percent set (0 before any).</summary>
        public int GetProgressPercent() => _percent;
    }
}
