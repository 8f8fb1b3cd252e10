/*
 * Shows a picture inside a rounded, bordered mind-map node, with a placeholder picture until real
 * content arrives. Content is read from a cached file named after the node's identifier or after
 * its source image; if neither loads, it is downloaded on a worker thread, saved as PNG and drawn
 * through the Dispatcher. The node's size comes from NodeModel.ImageSize, with fallbacks, and is
 * written back to the model. A selected node with a parent gets eight resize handles around its
 * content rectangle. Resizing expects StartResize, then any number of OnResize calls, then
 * EndResize, which persists the final size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using FormulaTextEditor.Drawer;
using Business.BusinessModel;
using WPFMindControls.Render;
using Business.Enum;
using System.IO;
using System.Windows.Controls;
using System.Windows.Ink;
using Business.ICloud;
using WPFMindControls.Data;
using System.Windows.Input;
using Common;
using Infrastucture;
using Business.BusinessModel.Repository;
using Microsoft.Win32;

namespace WPFMindControls.Node
{
    public class MindImageNode : MindBaseNode
    {

        /// <summary>
        /// Placeholder used whenever ContentImage is null; Render then adds a fill and fits it
        /// inside the image area with a 5-unit inset on each side.
        /// </summary>
        public BitmapSource DefaultImage { get; set; }
        /// <summary>
        /// Drawn stretched over the whole image area; the aspect ratio is kept only through the
        /// size chosen for the node.
        /// </summary>
        public BitmapSource ContentImage { get; set; }
        private Brush _backColor;
        private Brush _borderColor;
        //图片不能这么小
        private static double AdornerSize =10;
        private static Brush adornerColor =  Brushes.LightSkyBlue;
        /// <summary>
        /// OnResize rejects any step that would make a side smaller than this, and
        /// AdjustImageSizeWithSameXyRatio treats a stored side below it as unset.
        /// </summary>
        private static double MinImageSize = 20;
        public Brush BackColor
        {
            get
            {
                return _backColor;
            }
            set
            {
                this._backColor = value;
            }
        }
        /// <summary>
        /// Used as the 2-unit pen of the outer rounded rectangle in both Render and
        /// RenderInContext.
        /// </summary>
        public Brush BorderColor
        {
            get
            {
                return _borderColor;
            }
            set
            {
                this._borderColor = value;
            }
        }
        /// <summary>
        /// Shared NodeRender instance; only its MaterialDrawer is used here.
        /// </summary>
        NodeRender _render;
        /// <summary>
        /// LoadImage clears this at once, so later calls return immediately; LoadImageAsync clears
        /// it only inside its callback, so a call made before the callback runs starts another
        /// request.
        /// </summary>
        private bool needLoadImage = true;
        /// <summary>
        /// isDefault chooses which slot receives the picture; the size is computed right away, so
        /// with an unset stored size a content picture gives its own dimensions while a placeholder
        /// gives the 250 by 250 fallback.
        /// </summary>
        public MindImageNode(NodeModel nodeModel, SkinInfo skin, BitmapSource image, bool isDefault = true) : base(nodeModel,skin)
        {
            if (isDefault)
            {
                this.DefaultImage = image;
            }
            else
            {
                this.ContentImage = image;
            }
            _render = WPFMindControls.Render.NodeRender.GetInstance();
            Size imageSize = AdjustImageSizeWithSameXyRatio(250);
            this.Size = CalculateTotalSize(imageSize);
            
        }

        /// <summary>
        /// Runs on a worker thread. The picture is frozen so that the UI thread can use it. The
        /// node is drawn through the Dispatcher only if the map still shows the map this node
        /// belongs to. An empty URL, an empty download or one that does not decode leaves the
        /// placeholder in place.
        /// </summary>
        private void LoadImage(NodeModel nodeModel)
        {

            if (!string.IsNullOrEmpty(nodeModel.ContentImageUrl))
            {
                ServerHelp help = new ServerHelp();
                // The second argument is a path built from the node identifier.
                byte[] b = help.DownloadImage(nodeModel.ContentImageUrl,GraphicsLayoutHelper.Util.CreateImageResPath(nodeModel.Identifier));
                if (b != null && b.Length > 0)
                {
                    BitmapImage image = ByteArrayToBitmapImage(b);
                    if (image == null)
                    {
                        return;
                    }
                    ContentImage = image;
                    if (ContentImage.CanFreeze)
                    {
                        ContentImage.Freeze();
                    }
                    // Writing the PNG under this node's identifier lets the next LoadImage find
                    // the file on its first lookup.
                    SaveImage();
                    if (this.Map.MapModel.Identifier.Equals(nodeModel.MapIdentifier))
                    {
                        Dispatcher.Invoke(() =>
                        {
                            Render();
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Tries the node's own cached file, then the file of SourceImageID, and downloads only
        /// when no file could be loaded. A missing or undecodable file makes GetImageFromPath
        /// throw; the empty catch turns that into a null image and so into the download path.
        /// </summary>
        public async Task LoadImage()
        {
            if (!needLoadImage)
            {
                return;
            }
            needLoadImage = false;
            bool needSaveImage = false;
            string imageFile = ImageUtil.GetImageNodeResFile(NodeModel.Identifier);
            if (!File.Exists(imageFile))
            {
                // With no source ID the missing path is kept; loading it throws and ends in the
                // download branch.
                if (!string.IsNullOrEmpty(NodeModel.SourceImageID))
                {
                    imageFile = ImageUtil.GetImageNodeResFile(NodeModel.SourceImageID);
                    // The picture came from another node's file, so it is copied under this node's
                    // identifier further down.
                    needSaveImage = true;
                }
            }

            BitmapImage image = null;
            if (!string.IsNullOrEmpty(imageFile))
            {
                try
                {
                    image = GetImageFromPath(imageFile);
                    
                }
                catch
                {

                }
            }
            if (image == null)
            {
                // The download path saves the picture itself, so the copy below is skipped.
                needSaveImage = false;
                await Task.Run(() =>
                {
                    LoadImage(NodeModel);
                });
            }
            else
            {
                // GetImageFromPath already froze the bitmap; Render runs on the calling thread
                // here.
                ContentImage = image;
                Render();

            }
            if (needSaveImage)
            {
                SaveImage();
            }
        }


        /// <summary>
        /// Hands the request to ImageLoader and applies the result in a callback. Assignment and
        /// Render are marshalled to the application Dispatcher, and the result is dropped unless
        /// the same NodeModel instance still belongs to this node and the map still shows that
        /// node's map. A null bitmap still clears needLoadImage, so no retry happens.
        /// </summary>
        public void LoadImageAsync()
        {

            if (!needLoadImage)
            {
                return;
            }
            ImageLoader.GetInstance().LoadImage4NodeModel(NodeModel, (node, bitmapImage, loadType) =>
            {
                needLoadImage = false;
                if (bitmapImage != null)
                {
                    if (node == this.NodeModel && this.Map.MapModel == node.MapModel)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            this.ContentImage = bitmapImage;
                            Render();
                        });
                    }
                }

            });
        }

        /// <summary>
        /// OnLoad makes EndInit read the whole file, so the file is not kept open, and freezing
        /// lets any thread use the result. The Uri constructor needs an absolute path, and a
        /// missing or undecodable file throws to the caller.
        /// </summary>
        public BitmapImage GetImageFromPath(string imagePath)
        {
            BitmapImage myBitmapImage = new BitmapImage();

            // BitmapImage.UriSource must be in a BeginInit/EndInit block
            myBitmapImage.BeginInit();
            myBitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            myBitmapImage.UriSource = new Uri(imagePath);
            myBitmapImage.EndInit();
            myBitmapImage.Freeze();
            return myBitmapImage;
        }

        /// <summary>
        /// Any exception while decoding the bytes yields null instead of propagating. The result is
        /// not frozen here; the caller freezes it.
        /// </summary>
        public BitmapImage ByteArrayToBitmapImage(byte[] byteArray)
        {
            BitmapImage image = null;
            try
            {
                image = new BitmapImage();
                image.BeginInit();
                image.StreamSource = new System.IO.MemoryStream(byteArray);
                image.EndInit();
            }
            catch
            {
                image = null;
            }
            return image;
        }

        /// <summary>
        /// Eight handles, one per corner and edge midpoint, created together in initAdorner with
        /// Tag pointing back to this node.
        /// </summary>
        public VisualAdorner leftTopAdorner;
        public VisualAdorner leftBottomAdorner;
        public VisualAdorner leftAdorner;

        public VisualAdorner rightTopAdorner;
        public VisualAdorner rightBottomAdorner;
        public VisualAdorner rightAdorner;

        public VisualAdorner topAdorner;
        public VisualAdorner bottomAdorner;
        public bool EnableResize = false;
        /// <summary>
        /// Hit rectangles of the handles, recomputed by ConfigResizingAdorner and copied into the
        /// handles' frames.
        /// </summary>
        public Rect LeftEdgeArea { get; private set; }
        public Rect RightEdgeArea { get; private set; }
        public Rect TopEdgeArea { get; private set; }
        public Rect BottomEdgeArea { get; private set; }
        public Rect LeftTopEdgeArea { get; private set; }
        public Rect RightTopEdgeArea { get; private set; }
        public Rect LeftBottomEdgeArea { get; private set; }
        public Rect RightBottomEdgeArea { get; private set; }

        /// <summary>
        /// leftAdorner stands for all eight: when it is null, every handle is created with an empty
        /// rectangle. ConfigResizingAdorner then places them and ShowAdorner adds them to the map.
        /// ConfigResizingAdorner calls back here only while leftAdorner is null, and the handles
        /// are created before that call, so the two do not loop.
        /// </summary>
        private void initAdorner()
        {
            if (leftAdorner == null)
            {
                Rect rect0 = new Rect();
                leftTopAdorner = new VisualAdorner(rect0, adornerColor);
                leftBottomAdorner = new VisualAdorner(rect0, adornerColor);
                leftAdorner = new VisualAdorner(rect0, adornerColor);

                rightTopAdorner = new VisualAdorner(rect0, adornerColor);
                rightBottomAdorner = new VisualAdorner(rect0, adornerColor);
                rightAdorner = new VisualAdorner(rect0, adornerColor);
                topAdorner = new VisualAdorner(rect0, adornerColor);
                bottomAdorner = new VisualAdorner(rect0, adornerColor);
                leftTopAdorner.Tag = this;
                leftBottomAdorner.Tag = this;
                leftAdorner.Tag = this;

                rightTopAdorner.Tag = this;
                rightBottomAdorner.Tag = this;
                rightAdorner.Tag = this;

                topAdorner.Tag = this;
                bottomAdorner.Tag = this;

            }
            ConfigResizingAdorner();
            ShowAdorner();
        }
        /// <summary>
        /// Picks the arrow cursor matching the handle's drag direction; an unknown handle leaves
        /// the map cursor unchanged.
        /// </summary>
        public void ChangeCosur(VisualAdorner adorner)
        {
            if (adorner == leftAdorner || adorner == rightAdorner)
            {
                Map.Cursor = Cursors.SizeWE;
            }
            else if (adorner == leftTopAdorner || adorner == rightBottomAdorner)
            {
                Map.Cursor = Cursors.SizeNWSE;
            }
            else if (adorner == leftBottomAdorner || adorner == rightTopAdorner)
            {
                Map.Cursor = Cursors.SizeNESW;
            }
            else if (adorner == bottomAdorner || adorner == topAdorner)
            {
                Map.Cursor = Cursors.SizeNS;

            }
        }
        VisualAdorner _currentAdorner;
        Point startResizingPoint;

        /// <summary>
        /// Snapshots the pointer, the location and the image-area size, which is ContentRect
        /// without its margins. OnResize measures every move against this snapshot rather than the
        /// previous move, so rounding does not build up during a drag.
        /// </summary>
        public void StartResize(Point point, VisualAdorner adorner)
        {
            _currentAdorner = adorner;

            startResizingPoint = new Point(point.X,point.Y);
            _width = this.ContentRect.Size.Width - margin.X * 2;
            _height = this.ContentRect.Size.Height - margin.Y * 2;
            _x = Location.X;
            _y = Location.Y;
        }
        private double _x;
        private double _y;
        private double _width;
        private double _height;
        /// <summary>
        /// Moves the dragged sides by the pointer offset and keeps the opposite sides fixed.
        /// Example with the left handle: starting at x 100 with width 200, dragging 30 units left
        /// gives offsetX -30, width 230 and x 70, so the right edge stays at 300. The aspect ratio
        /// is not kept.
        /// </summary>
        public void OnResize(Point point)
        {
            double offsetX = point.X - startResizingPoint.X;
            double offsetY = point.Y - startResizingPoint.Y;
            double newX = _x;
            double newY = _y;
            double newWidth = _width;
            double newHeight = _height;
            if (_currentAdorner == leftAdorner)
            {
                newWidth -= offsetX;
                newX = newX + offsetX;
            }else if (_currentAdorner == rightAdorner)
            {
                newWidth += offsetX;
            }
            else if (_currentAdorner == leftTopAdorner)
            {
                newWidth -= offsetX;
                newX += offsetX;
                newHeight -= offsetY;
                newY += offsetY;
            }
            else if (_currentAdorner == rightBottomAdorner)
            {
                newWidth += offsetX;
                newHeight += offsetY;
            }
            else if (_currentAdorner == leftBottomAdorner)
            {
                newWidth -= offsetX;
                newX += offsetX;
                newHeight += offsetY;
            }
            else if (_currentAdorner == rightTopAdorner)
            {
                newWidth += offsetX;
                newHeight -= offsetY;
                newY += offsetY;
            }
            else if (_currentAdorner == bottomAdorner)
            {
                newHeight += offsetY;
            }
            else if (_currentAdorner == topAdorner)
            {
                newHeight -= offsetY;
                newY += offsetY;
            }

            // Checked after every handle case; a rejected move leaves the node as it was after the
            // last accepted move.
            if (newWidth < MinImageSize || newHeight < MinImageSize)
            {
                return;
            }
            this.Location = new Point(newX, newY);
            this.Size = CalculateTotalSize(new Size(newWidth,newHeight));
            // The handles already exist during a drag, so this only repositions them and adds any
            // that are not on the map.
            initAdorner();
            this.Render();
        }

        /// <summary>
        /// Reads the final image area from ContentRect and truncates it to whole units, so 230.6 is
        /// stored as 230. The model is saved and the map re-rendered only when the size changed.
        /// </summary>
        public void EndResize()
        {
            double iw = ContentRect.Size.Width - margin.X * 2;
            double ih = ContentRect.Size.Height - margin.Y * 2;
            int width = NodeModel.ImageSize.Key;
            int height = NodeModel.ImageSize.Value;
            if (width != iw || height != ih)
            {
                NodeModel.ImageSize = new KeyValuePair<int, int>((int)iw, (int)ih);//记录调整好的宽和高
                new NodeRepository(Map.DatabaseType).SaveToDatabase(NodeModel);
                Map.RenderWithFocusNode(this);
            }
        }

        /// <summary>
        /// Draws in layers: the hover ring, then the body border and fill, then the picture, then
        /// the dashed selection frame and handles. base.Render runs after the drawing context is
        /// closed.
        /// </summary>
        public override void Render()
        {
            if (DisableRender)
            {
                return;
            }
            using (DrawingContext drawingContext = RenderOpen())
            {
                Size renderSize = ContentRect.Size;
                MaterialDrawer drawer = _render.MaterialDrawer;
                // The ring appears only while hovered and not selected, since selection draws its
                // own dashed frame.
                if (this.Horvered && !this.Selected)
                {
                    double gap = _hoverGap;
                    Brush borderBrush = new SolidColorBrush(Color.FromArgb(0x82, 0x44, 0xc0, 0xff));
                    if (borderBrush.CanFreeze)
                    {
                        borderBrush.Freeze();
                    }
                    Pen borderPen = new Pen(borderBrush, gap);
                    if (borderPen.CanFreeze)
                    {
                        borderPen.Freeze();
                    }
                    var inflatedRect = getBorderRect(gap);
                    // The guideline set snaps the ring edges to device pixels.
                    drawingContext.PushGuidelineSet(this.GenerateGuidelines(inflatedRect.Location, inflatedRect.Size));

                    drawer.DrawRoundedRectangle(inflatedRect, _BorderRadius, Brushes.Transparent, borderPen,drawingContext);
                }

                // Falls back to the placeholder while no content has loaded.
                BitmapSource img = ContentImage;
                bool isDefault = false;
                if (ContentImage == null)
                {
                    img = DefaultImage;
                    isDefault = true;
                }
                // Image area is the node rectangle minus the margin on each side.
                Rect imageRect = new Rect(Location.X + margin.X, Location.Y + margin.Y, renderSize.Width - 2 * margin.X, renderSize.Height - 2 * margin.Y);

                SolidColorBrush back = null;
                if (isDefault)
                {
                    back = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0xff, 0xe8, 0xe8, 0xe8));
                    // A placeholder larger than the area less 10 is shrunk to fit, keeping its
                    // ratio, and centered. Example: area 250x150, placeholder 300x300, space
                    // 240x140; 240/140 is above 1, so it is drawn 140x140 at an offset of 55 and
                    // 5. A smaller placeholder keeps its own size and is only centered.
                    if (img.Width > imageRect.Width - 10 || img.Height > imageRect.Height - 10)
                    {
                        double dw = 0;
                        double dh = 0;
                        if ((imageRect.Width - 10) / (imageRect.Height - 10) > img.Width / img.Height)
                        {
                            dh = imageRect.Height - 10;
                            dw = dh * (img.Width / img.Height);
                        }
                        else
                        {
                            dw = imageRect.Width - 10;
                            dh = dw * (img.Height / img.Width);
                        }
                        dw = Math.Round(dw);
                        dh = Math.Round(dh);
                        imageRect = new Rect(imageRect.X + Math.Round((imageRect.Width - dw) / 2), imageRect.Y + Math.Round((imageRect.Height - dh) / 2), dw, dh);
                    }
                    else
                    {
                        double dh = img.Height;
                        double dw = img.Width;
                        imageRect = new Rect(imageRect.X + Math.Round((imageRect.Width - dw) / 2), imageRect.Y + Math.Round((imageRect.Height - dh) / 2), dw, dh);
                    }
                }

                if (back != null && back.CanFreeze)
                {
                    back.Freeze();
                }

                Pen pen = new Pen(this.BorderColor, 2);
                if (pen.CanFreeze)
                {
                    pen.Freeze();
                }
                // The fill brush is passed only for the placeholder; a content picture gets just
                // the border.
                drawer.DrawRoundedRectangle(new Rect(Location, renderSize), MindBaseNode._BorderRadius, back, pen, drawingContext);
                if (img != null)
                {
                    drawer.DrawImage(img, imageRect, drawingContext);
                }

                // The handles are repositioned to the current ContentRect before being drawn, so
                // they follow layout changes.
                if (this.Selected)
                {
                    // As in Select, only a node with a parent has handles.
                    if (this.Parent != null)
                    {
                        ConfigResizingAdorner();
                    }
                    var contentRect = ContentRect;
                    drawingContext.PushGuidelineSet(this.GenerateGuidelines(contentRect.Location, contentRect.Size));

                    Pen borderAdornerPen = new Pen(adornerColor, 1);
                    // Dashes of 3 units on and 6 off, starting 2 units into the pattern.
                    borderAdornerPen.DashStyle = new DashStyle(new List<double>() { 3, 6 }, 2);
                    if (borderAdornerPen.CanFreeze)
                    {
                        borderAdornerPen.Freeze();
                    }

                    drawer.DrawRoundedRectangle(contentRect,  MindBaseNode._BorderRadius, Brushes.Transparent, borderAdornerPen, drawingContext);
                    if (this.Parent != null)
                    {
                        RenderAdorner();
                    }
                }
            }
            base.Render();

        }

        /// <summary>
        /// Draws the same border, fill and picture as Render into a caller-supplied context,
        /// without the hover ring, selection frame or handles.
        /// </summary>
        public override void RenderInContext(DrawingContext context)
        {
            Size renderSize = ContentRect.Size;
            MaterialDrawer drawer = _render.MaterialDrawer;
            BitmapSource img = ContentImage;
            bool isDefault = false;
            if (ContentImage == null)
            {
                img = DefaultImage;
                isDefault = true;
            }
            Rect imageRect = new Rect(Location.X + margin.X, Location.Y + margin.Y, renderSize.Width - 2 * margin.X, renderSize.Height - 2 * margin.Y);

            SolidColorBrush back = null;
            if (isDefault)
            {
                back = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0xff, 0xe8, 0xe8, 0xe8));
                if (img.Width > imageRect.Width - 10 || img.Height > imageRect.Height - 10)
                {
                    double dw = 0;
                    double dh = 0;
                    if ((imageRect.Width - 10) / (imageRect.Height - 10) > img.Width / img.Height)
                    {
                        dh = imageRect.Height - 10;
                        dw = dh * (img.Width / img.Height);
                    }
                    else
                    {
                        dw = imageRect.Width - 10;
                        dh = dw * (img.Height / img.Width);
                    }
                    dw = Math.Round(dw);
                    dh = Math.Round(dh);
                    imageRect = new Rect(imageRect.X + Math.Round((imageRect.Width - dw) / 2), imageRect.Y + Math.Round((imageRect.Height - dh) / 2), dw, dh);
                }
                else
                {
                    double dh = img.Height;
                    double dw = img.Width;
                    imageRect = new Rect(imageRect.X + Math.Round((imageRect.Width - dw) / 2), imageRect.Y + Math.Round((imageRect.Height - dh) / 2), dw, dh);
                }
            }
            drawer.DrawRoundedRectangle(new Rect(Location, renderSize), MindBaseNode._BorderRadius, back, new Pen(this.BorderColor, 2), context);
            if (img != null)
                drawer.DrawImage(img, imageRect, context);
            base.RenderInContext(context);
        }
        /// <summary>
        /// Replaces the skin and passes it to every child through their own SetSkinInfo, so the
        /// whole subtree changes; nothing is redrawn here.
        /// </summary>
        public override void SetSkinInfo(SkinInfo skinInfo)
        {
            this.Skin = skinInfo;
            foreach (var node in this.ChildNodes)
            {
                node.SetSkinInfo(skinInfo);
            }
        }
        /// <summary>
        /// Recomputes the node size from the model in the same way as the constructor.
        /// </summary>
        public void AdjustImageSize()
        {
            Size imageSize = AdjustImageSizeWithSameXyRatio(250);
            this.Size = CalculateTotalSize(imageSize);
        }
        /// <summary>
        /// 调整图片大小，保持长宽比
        /// </summary>
        /// <param name="maxWidth">圆图片最大宽度，目前库里的图片宽度都为250</param>
        /// <returns></returns>
        private Size AdjustImageSizeWithSameXyRatio(int maxWidth)
        {
            double width = NodeModel.ImageSize.Key;
            double height = NodeModel.ImageSize.Value;
            if (height < MinImageSize || width < MinImageSize)
            {
                if (ContentImage != null)
                {
                    width = ContentImage.Width;
                    height = ContentImage.Height;
                }
                else
                {
                    width = 250;
                    height = 250;
                }
                if (height < MinImageSize || width < MinImageSize)
                {
                    double widthHeightRatio = width / height;
                    if (height <= width)
                    {
                        //图片的高为短边
                        height = MinImageSize + 5;
                        width = Math.Round(height * widthHeightRatio);
                    }
                    else
                    {
                        //图片的宽为短边
                        width = MinImageSize + 5;
                        height = Math.Round(width / widthHeightRatio);
                    }
                }

                double heightWidthRatio = height / width;
                if (width > maxWidth)
                {
                    width = maxWidth;
                    height = width * heightWidthRatio;
                }
                //将设置好的图片大小存起来
                NodeModel.ImageSize = new KeyValuePair<int, int>((int)width, (int)height);
                if (this.Map != null)
                {
                    this.SaveData(ModifyPriority.HIGH);
                }
            }
            return new Size(width, height);
        }

        /// <summary>
        /// Only a node attached to a map and having a parent gets handles; a node without a parent
        /// is selected without them.
        /// </summary>
        public override void Select()
        {
            base.Select();
            if (Map != null && this.Parent != null)
            {
                initAdorner();
                Render();
            }
        }
        /// <summary>
        /// Removes the handles from the map and redraws without the dashed frame.
        /// </summary>
        public override void UnSelect()
        {
            base.UnSelect();
            HideAdorner();
            Render();
        }
        /// <summary>
        /// Redraws so the hover ring appears; UnHover redraws to remove it.
        /// </summary>
        public override void Hover()
        {

            base.Hover();
            Render();
        }
        public override void UnHover()
        {
            base.UnHover();
            Render();
        }

        /// <summary>
        /// Connector start: the bottom center in MindMap layout, the right middle in
        /// LogicalStructureMap. Any other layout gives (0,0). Both coordinates are rounded to whole
        /// units.
        /// </summary>
        public override Point GetDrawLineStartPoint()
        {
            double x = 0;
            double y = 0;
            if (Map.MapModel.LayoutType == PageLayoutType.MindMap)
            {
                x = Width / 2 + Location.X;
                y = Location.Y + Height;
            }
            else if (Map.MapModel.LayoutType == PageLayoutType.LogicalStructureMap)
            {
                x = Location.X + Width;
                y = Location.Y + Height / 2;
            }
            x = System.Math.Round(x);
            y = System.Math.Round(y);
            return new Point(x, y);
        }
        /// <summary>
        /// Connector end: the top center in MindMap layout, the left middle in LogicalStructureMap,
        /// and (0,0) for any other layout.
        /// </summary>
        public override Point GetDrawLineEndPoint()
        {
            double x = 0;
            double y = 0;
            if (Map.MapModel.LayoutType == PageLayoutType.MindMap)
            {
                x = Width / 2 + Location.X;
                y = Location.Y;
            }
            else if (Map.MapModel.LayoutType == PageLayoutType.LogicalStructureMap)
            {
                x = Location.X;
                y = Location.Y + Height / 2;
            }
            x = System.Math.Round(x);
            y = System.Math.Round(y);
            return new Point(x, y);
        }


        /// <summary>
        /// 获取存储的图片路径，可能返回空值
        /// </summary>
        /// <returns></returns>
        private String getImagePath()
        {
            String imagePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\MindNetAPP\\MindNet\\1.0.0.0\\Images";
            if (Directory.Exists(imagePath))
                return Directory.GetFileSystemEntries(imagePath).FirstOrDefault(p => p.Contains(this.NodeModel.Identifier));
            return null;
        }


        /// <summary>
        /// 旋转图片
        /// </summary>
        /// <param name="item"></param>
        /// <param name="Angle"></param>
        /// <returns></returns>
        public ImageSource RotateImage(ImageSource item, int Angle)
        {
            // RotateTransform takes the angle in degrees; an item that is not a BitmapSource
            // leaves Source null.
            var tb = new TransformedBitmap();
            tb.BeginInit();
            tb.Source = item as BitmapSource;
            tb.Transform = new RotateTransform(Angle);
            tb.EndInit();
            return tb;
        }


        /// <summary>
        /// 保存图片
        /// </summary>
        public void SaveImage()
        {
            //判断目录存在
            try
            {
                // The file is named after the node identifier with a .png extension, and the
                // directory is created if absent. Any exception, such as one from a null
                // ContentImage, is published as an error message on the event aggregator and not
                // thrown.
                String imagePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\MindNetAPP\\MindNet\\1.0.0.0\\Images";
                String imageFile = imagePath + "\\" + NodeModel.Identifier + ".png";
                if (!Directory.Exists(imagePath))
                    Directory.CreateDirectory(imagePath);
                // The encoder works on a copy of the current value of ContentImage.
                BitmapSource newImage = ContentImage.CloneCurrentValue();
                SaveBitmapImageIntoFile(newImage, imageFile);
            }
            catch (Exception e)
            {
                String title = "保存图片出错";
                Infrastucture.EventNames.TrackedMessage message = new Infrastucture.EventNames.TrackedMessage(title, Infrastucture.EventNames.MessageType.Error, e);
                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.SendMessageEvent>().Publish(message);
            }
        }


        /// <summary>
        /// 删除图片
        /// </summary>
        public void DeleteImage()
        {
            //判断目录存在
            try
            {
                String imagePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\MindNetAPP\\MindNet\\1.0.0.0\\Images";
                if (Directory.Exists(imagePath))
                {
                    // The same substring lookup as getImagePath; only the first match is deleted,
                    // and failures are published rather than thrown.
                    String imageFile = Directory.GetFileSystemEntries(imagePath).FirstOrDefault(p => p.Contains(this.NodeModel.Identifier));
                    if (!string.IsNullOrEmpty(imageFile))
                        File.Delete(imageFile);
                }
            }
            catch (Exception e)
            {
                String title = "删除图片出错";
                Infrastucture.EventNames.TrackedMessage message = new Infrastucture.EventNames.TrackedMessage(title, Infrastucture.EventNames.MessageType.Error, e);
                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.SendMessageEvent>().Publish(message);
            }
        }
        private void SaveBitmapImageIntoFile(BitmapSource bitmapImage, string filePath)
        {
            // BitmapFrame.Create runs outside the try, so its exceptions reach the caller; write
            // errors inside the try are swallowed.
            BitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmapImage));
            try
            {
                // FileMode.Create overwrites an existing file.
                using (var fileStream = new System.IO.FileStream(filePath, System.IO.FileMode.Create))
                {
                    encoder.Save(fileStream);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Creates the handles on first use, and otherwise places them on a rectangle grown by half
        /// a handle on each side. Example: ContentRect (100,100,200,120) grows to (95,95,210,130).
        /// The middle offsets are round((210-10)/2)=100 and round((130-10)/2)=60, so the top handle
        /// sits at (195,95) and the left handle at (95,155).
        /// </summary>
        public void ConfigResizingAdorner()
        {
            if (leftAdorner == null)
            {
                initAdorner();
                return;
            }
            double gap = AdornerSize / 2;
            Rect rect = Rect.Inflate(ContentRect, new Size(gap, gap));

            Size adornerSize = new Size(AdornerSize, AdornerSize);
            double middleOffsetX = Math.Round((rect.Width - AdornerSize) / 2);
            double middleOffsetY = Math.Round((rect.Height - AdornerSize) / 2);

            LeftTopEdgeArea = new Rect(rect.Location, adornerSize);
            RightTopEdgeArea = new Rect(new Point(rect.X + rect.Width - AdornerSize, rect.Y), adornerSize);
            LeftBottomEdgeArea = new Rect(new Point(rect.X, rect.Y + rect.Height - AdornerSize), adornerSize);
            RightBottomEdgeArea = new Rect(new Point(rect.X + rect.Width - AdornerSize, rect.Y + rect.Height - AdornerSize), adornerSize);
            LeftEdgeArea = new Rect(new Point(rect.X, rect.Y + middleOffsetY), adornerSize);
            RightEdgeArea = new Rect(new Point(rect.X + rect.Width - AdornerSize, rect.Y + middleOffsetY), adornerSize);
            TopEdgeArea = new Rect(new Point(rect.X + middleOffsetX, rect.Y), adornerSize);
            BottomEdgeArea = new Rect(new Point(rect.X + middleOffsetX, rect.Y + rect.Height - AdornerSize), adornerSize);

            leftAdorner.Frame = LeftEdgeArea;
            leftTopAdorner.Frame = LeftTopEdgeArea;
            leftBottomAdorner.Frame = LeftBottomEdgeArea;

            rightAdorner.Frame = RightEdgeArea;
            rightTopAdorner.Frame = RightTopEdgeArea;
            rightBottomAdorner.Frame = RightBottomEdgeArea;

            topAdorner.Frame = TopEdgeArea;
            bottomAdorner.Frame = BottomEdgeArea;
        }
        /// <summary>
        /// The presence of leftAdorner on the map stands for all eight, so repeated calls add the
        /// handles only once; the handles must already exist.
        /// </summary>
        public void ShowAdorner()
        {
            if (Map != null)
            {
                if (!this.Map.ContainVisual(leftAdorner))
                {
                    Map.AddVisual(this.leftAdorner);
                    Map.AddVisual(this.leftTopAdorner);
                    Map.AddVisual(this.leftBottomAdorner);

                    Map.AddVisual(this.rightAdorner);
                    Map.AddVisual(this.rightTopAdorner);
                    Map.AddVisual(this.rightBottomAdorner);

                    Map.AddVisual(this.topAdorner);
                    Map.AddVisual(this.bottomAdorner);
                }
            }
        }

        /// <summary>
        /// Takes all eight handles off the map; they stay in the fields and are reused by the next
        /// initAdorner.
        /// </summary>
        public void HideAdorner()
        {
            if (Map != null)
            {
                Map.RemoveVisual(this.leftAdorner);
                Map.RemoveVisual(this.leftTopAdorner);
                Map.RemoveVisual(this.leftBottomAdorner);

                Map.RemoveVisual(this.rightAdorner);
                Map.RemoveVisual(this.rightTopAdorner);
                Map.RemoveVisual(this.rightBottomAdorner);

                Map.RemoveVisual(this.topAdorner);
                Map.RemoveVisual(this.bottomAdorner);
            }
        }
        /// <summary>
        /// Redraws each handle at its current frame; Render calls this after ConfigResizingAdorner,
        /// and the handles must already exist.
        /// </summary>
        public void RenderAdorner()
        {
            leftAdorner.Render();
            leftTopAdorner.Render();
            leftBottomAdorner.Render();

            rightAdorner.Render();
            rightTopAdorner.Render();
            rightBottomAdorner.Render();

            topAdorner.Render();
            bottomAdorner.Render();
        }

    }
}
