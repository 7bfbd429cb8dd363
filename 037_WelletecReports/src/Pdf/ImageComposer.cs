/*
 * Draws a report image into a PDF layout container with SkiaSharp. The constructor subtracts the
 * image margins from the space it is given. ComposeTo rasterizes the image at the pixel size of
 * that space, then picks a container size, a scale mode and whether to crop based on the Stretch
 * setting, and registers OnCanvasDrawImage as the canvas callback. The callback reads the state
 * that ComposeTo set, so ComposeTo must run first; the callback turns the decoded image into a
 * bitmap, scales it or the source rectangle, crops by alignment and draws it over the whole canvas
 * space.
 */
using Welletec.Extensions;
using Welletec.Pdf;
using SkiaSharp;
using System;
using System.Linq;

namespace Welletec.Reports.Pdf
{
	internal class ImageComposer : IComposer
	{
		private readonly Image _SourceImage;
		/// <summary>
		/// Space minus margins: 100×50 mm with 5 mm margins on every side gives 90×40 mm.
		/// </summary>
		private readonly Size _AvailableSpaceInMm;

		/// <summary>
		/// The decoded image is kept from ComposeTo until the canvas callback, which disposes it
		/// and sets it back to null.
		/// </summary>
		private SKImage _SkiaImage;
		private Size _ContainerSizeInMm;
		private ScaleMode _ScaleMode;
		private bool _IsBitmapSmallerThanSpace;
		private bool _IsNeedCropping;

		public ImageComposer(Image sourceImage, Size availableSpace)
		{
			_SourceImage = sourceImage;
			//размер изображения можно по умолчанию установить ровным размеру доступного места (ячейки/страницы),
			//но тогда бумага не будет видна по краям
			var imageSize = new Size(
				availableSpace.Width - (sourceImage.Margin.Left + sourceImage.Margin.Right),
				availableSpace.Height - (sourceImage.Margin.Top + sourceImage.Margin.Bottom));
			_AvailableSpaceInMm = imageSize;
		}

		public void ComposeTo(IContainer container)
		{
			// An empty image adds nothing to the container.
			if (_SourceImage.IsEmpty)
			{
				return;
			}

			if (_SkiaImage == null)
			{
				// When rasterizing fails, GetContent returns an empty array, and the image is
				// skipped silently.
				var encodedImage = GetContent();
				if (encodedImage == null || !encodedImage.Any())
				{
					return;
				}

				_SkiaImage = SKImage.FromEncodedData(encodedImage);
				if (_SkiaImage == null)
				{
					return;
				}
			}

			// Defaults reset on every call: cropping on, no scaling, and the container takes the
			// whole available space.
			_IsNeedCropping = true;
			_ScaleMode = ScaleMode.None;
			_ContainerSizeInMm = _AvailableSpaceInMm;
			var imageSize = new Size(_SkiaImage.Width, _SkiaImage.Height);
			// The pixel size is converted to millimetres so that it can be compared with the
			// available space.
			imageSize = Convert.PixelsToMillimeters(imageSize);

			//проверка, чтоб не масштабировать изображение,
			//если оно уменьшилось из-за ограничения по ширине (или по высоте) доступного места
			_IsBitmapSmallerThanSpace = imageSize.Width <= _AvailableSpaceInMm.Width && imageSize.Height <= _AvailableSpaceInMm.Height;

			switch (_SourceImage.Stretch)
			{
				// With None, an image that fits shrinks the container to its own size and is not
				// cropped. An image that does not fit keeps the full space and gets cropped.
				case Stretch.None:
					if (_IsBitmapSmallerThanSpace)
					{
						_ContainerSizeInMm = imageSize;
						_IsNeedCropping = false;
					}

					break;
				// Example: with space 90×40 and image 180×40, widthScale is 0.5 and heightScale is
				// 1. That gives FitWidth and scale 0.5, so the container is 90×20.
				case Stretch.Uniform:
					var widthScale = _AvailableSpaceInMm.Width / imageSize.Width;
					var heightScale = _AvailableSpaceInMm.Height / imageSize.Height;

					_ScaleMode = widthScale > heightScale ? ScaleMode.FitHeight : ScaleMode.FitWidth;
					_IsNeedCropping = !_IsBitmapSmallerThanSpace;

					var scale = Math.Min(widthScale, heightScale);
					_ContainerSizeInMm = new Size(imageSize.Width * scale, imageSize.Height * scale);
					break;
				// Fill keeps the full space and scales each axis separately, which can distort the
				// image.
				case Stretch.Fill:
					_IsNeedCropping = false;
					_ScaleMode = ScaleMode.FitWidthAndHeight;
					break;
				// The axis with the larger scale is filled, the other axis overflows, and the
				// default cropping trims it; the container keeps the full space.
				case Stretch.UniformToFill:
					widthScale = _AvailableSpaceInMm.Width / imageSize.Width;
					heightScale = _AvailableSpaceInMm.Height / imageSize.Height;

					_ScaleMode = widthScale < heightScale ? ScaleMode.FitHeight : ScaleMode.FitWidth;

					break;
			}

			container
				.HorizontalAlignment(_SourceImage.HorizontalAlignment)
				.VerticalAlignment(_SourceImage.VerticalAlignment)
				.Width((float)_ContainerSizeInMm.Width)
				.Height((float)_ContainerSizeInMm.Height)
				.Canvas(OnCanvasDrawImage);
		}

		/// <summary>
		/// Returns a source rectangle the size of the space, offset by alignment. Right or Bottom
		/// take the far end and Center takes the middle, so an image 300 wide in a space 200 wide
		/// gives left 50; any other case starts at 0.
		/// </summary>
		private SKRect GetCroppedRect(SKRectI imageRect, SKSize availableSpace)
		{
			float left;
			if (_SourceImage.HorizontalAlignment == HorizontalAlignment.Right)
			{
				if (imageRect.Width > availableSpace.Width)
				{
					left = imageRect.Width - availableSpace.Width;
				}
				else
				{
					left = 0;
				}
			}
			else if (_SourceImage.HorizontalAlignment == HorizontalAlignment.Center &&
				imageRect.Width > availableSpace.Width)
			{
				left = (imageRect.Width - availableSpace.Width) / 2;
			}
			else
			{
				left = 0;
			}

			float top;
			if (_SourceImage.VerticalAlignment == VerticalAlignment.Bottom)
			{
				if (imageRect.Height > availableSpace.Height)
				{
					top = imageRect.Height - availableSpace.Height;
				}
				else
				{
					top = 0;
				}
			}
			else if (_SourceImage.VerticalAlignment == VerticalAlignment.Center &&
				imageRect.Height > availableSpace.Height)
			{
				top = (imageRect.Height - availableSpace.Height) / 2;
			}
			else
			{
				top = 0;
			}

			return SKRect.Create(left, top, availableSpace.Width, availableSpace.Height);
		}

		private byte[] GetContent()
		{
			// The raster is requested at the pixel size of the available space, not at the image's
			// natural size.
			var size = new Size(
				Convert.MillimetersToPixels(_AvailableSpaceInMm.Width),
				Convert.MillimetersToPixels(_AvailableSpaceInMm.Height));

			try
			{
				return _SourceImage.GetRasterImage(size);
			}
			catch
			{
				return Array.Empty<byte>();
			}
		}

		private void OnCanvasDrawImage(SKCanvas canvas, Welletec.Pdf.Size space)
		{
			if (_SkiaImage == null)
			{
				return;
			}

			SKBitmap bitmap = SKBitmap.FromImage(_SkiaImage);
			_SkiaImage.Dispose();
			_SkiaImage = null;

			var paint = new SKPaint
			{
				IsAntialias = true,
				FilterQuality = SKFilterQuality.High,
			};

			try
			{
				var availableSpace = new SKSize(space.Width, space.Height);
				// The argument order flips: a bitmap smaller than the space gets space/bitmap to
				// enlarge it, and any other bitmap gets bitmap/space, which is applied to the
				// source rectangle below.
				SKPoint scale = _IsBitmapSmallerThanSpace ?
					GetScale(availableSpace, bitmap.Info.Size) :
					GetScale(bitmap.Info.Size, availableSpace);

				if (!_IsBitmapSmallerThanSpace && _ScaleMode == ScaleMode.None)
				{
					//вычисляем обратный скейл, чтобы отменить скейлинг кадра, чтобы потом обрезать бумагу
					var availableSpaceInMm = Convert.PixelsToMillimeters((double)availableSpace.Width);
					var availableSpaceHeightInMm = Convert.PixelsToMillimeters((double)availableSpace.Height);
					scale = new SKPoint((float)(_ContainerSizeInMm.Width / availableSpaceInMm),
						(float)(_ContainerSizeInMm.Height / availableSpaceHeightInMm));
				}

				// SKPoint.Empty, which None returns, means no scaling is applied.
				if (!scale.IsEmpty)
				{
					if (_IsBitmapSmallerThanSpace)
					{
						// The scaled dimensions are truncated to whole pixels.
						var scaledBitmap = new SKBitmap((int)(bitmap.Width * scale.X), (int)(bitmap.Height * scale.Y));
						bitmap.ScalePixels(scaledBitmap, SKFilterQuality.High);
						bitmap.Dispose();
						bitmap = scaledBitmap;
					}
					else
					{
						// A larger bitmap is not resampled; the source rectangle grows instead, so
						// the drawing maps a larger part of it to the destination.
						availableSpace.Width *= scale.X;
						availableSpace.Height *= scale.Y;
					}
				}

				SKRect bitmapScaledRect = SKRect.Create(bitmap.Info.Size);
				// Without cropping, the whole bitmap is mapped onto the destination.
				if (_IsNeedCropping)
				{
					bitmapScaledRect = GetCroppedRect(bitmap.Info.Rect, availableSpace);
				}

				canvas.DrawBitmap(bitmap, bitmapScaledRect,
					SKRect.Create(space.Width, space.Height), paint);
			}
			finally
			{
				// Disposes whichever bitmap is current (the scaled one if it was replaced) and the
				// paint, even when drawing throws.
				bitmap?.Dispose();
				paint.Dispose();
			}
		}

		/// <summary>
		/// Returns the ratio of the first size to the second. The uniform modes use one axis for
		/// both coordinates, and None returns Empty.
		/// </summary>
		private SKPoint GetScale(SKSize larger, SKSize smaller)
		{
			switch (_ScaleMode)
			{
				case ScaleMode.FitWidth:
					{
						var unitScale = larger.Width / smaller.Width;
						return new SKPoint(unitScale, unitScale);
					}
				case ScaleMode.FitHeight:
					{
						var unitScale = larger.Height / smaller.Height;
						return new SKPoint(unitScale, unitScale);
					}
				case ScaleMode.FitWidthAndHeight:
					{
						var xScale = larger.Width / smaller.Width;
						var yScale = larger.Height / smaller.Height;
						return new SKPoint(xScale, yScale);
					}
				default:
					return SKPoint.Empty;
			}
		}

		private enum ScaleMode
		{
			None,
			FitWidth,
			FitHeight,
			FitWidthAndHeight,
		}
	}
}
