using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DorvoMex.Utility;

namespace DorvoMex.Interactive
{
    /// <summary>
    /// A turnable object: a series of photos taken around it, one shown at a time. Dragging with
    /// the left button to the right steps forward through the series, to the left backward,
    /// wrapping around at both ends.
    /// </summary>
    public class IrImageView360Widget
    {
        /// <summary>
        /// Drag distance in screen units that moves at least one frame, however narrow the
        /// widget is.
        /// </summary>
        readonly double MinimumStep = 4;

        List<BitmapImage> _frames = new List<BitmapImage>();
        int _index = 0;
        Image _imgFrame = null;
        Canvas _canvas = null;
        bool _isDragging = false;
        double _lastX = 0;

        /// <summary>
        /// Every frame is decrypted up front so turning does not wait on the disk. Returns null
        /// when there is no frame image.
        /// </summary>
        public Canvas CalculateRenderImageView360(Image image, RectInteractive frame, Point ratio, ObservableCollection<string> imageFileNames, string code)
        {
            try
            {
                if (imageFileNames == null)
                {
                    return null;
                }

                ObIOManager io = new ObIOManager();
                ObCryptographyManager crypt = new ObCryptographyManager();
                foreach (string fileName in imageFileNames)
                {
                    string path = Environment.CurrentDirectory + "\\" + code + "\\Interactive\\" + fileName;
                    if (io.CheckFileExist(path))
                    {
                        _frames.Add(crypt.DecryptBitmapImage(path, 0, 0));
                    }
                }
                if (_frames.Count == 0)
                {
                    return null;
                }

                _canvas = new Canvas();
                CalculateRatioInteractive.PlaceAtFrame(_canvas, image, frame, ratio);
                _canvas.Background = Brushes.Transparent;
                _canvas.ClipToBounds = true;
                _canvas.Cursor = Cursors.SizeWE;

                _imgFrame = new Image();
                _imgFrame.Stretch = Stretch.Uniform;
                _imgFrame.Width = _canvas.Width;
                _imgFrame.Height = _canvas.Height;
                _imgFrame.IsHitTestVisible = false;
                _index = 0;
                _imgFrame.Source = _frames[_index];
                _canvas.Children.Add(_imgFrame);

                _canvas.MouseLeftButtonDown += Canvas_MouseLeftButtonDown;
                _canvas.MouseMove += Canvas_MouseMove;
                _canvas.MouseLeftButtonUp += Canvas_MouseLeftButtonUp;
                _canvas.LostMouseCapture += (s, e) => { _isDragging = false; };

                return _canvas;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
                return null;
            }
        }

        void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _isDragging = true;
            _lastX = e.GetPosition(_canvas).X;
            _canvas.CaptureMouse();
            e.Handled = true;
        }

        /// <summary>
        /// One full drag across the widget's width turns the object once around.
        /// </summary>
        void Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (!_isDragging || e.LeftButton != MouseButtonState.Pressed)
                {
                    return;
                }

                double step = Math.Max(MinimumStep, _canvas.ActualWidth / _frames.Count);
                double x = e.GetPosition(_canvas).X;
                while (x - _lastX >= step)
                {
                    _index = (_index + 1) % _frames.Count;
                    _lastX += step;
                }
                while (_lastX - x >= step)
                {
                    _index = (_index - 1 + _frames.Count) % _frames.Count;
                    _lastX -= step;
                }
                _imgFrame.Source = _frames[_index];
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        void Canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _isDragging = false;
            _canvas.ReleaseMouseCapture();
            e.Handled = true;
        }
    }
}
