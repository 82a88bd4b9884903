/*
 * Image helpers on System.Drawing: a file dialog filter from ExtArr, square thumbnails, downscaled
 * previews, JPEG re-encoding, overlaying one image on another, and a feature string. Thum draws
 * the scaled image onto a white square and passes it to Quality, which disposes that bitmap and
 * returns a new image read from a JPEG stream. Feature joins width, height, the JPEG-encoded size
 * from Len and a hash from PX_Img_Similar.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace CS
{
    public class PX_Img
    {
        /// <summary>
        /// 图片类型
        /// </summary>
        public static string[] ExtArr = new string[] { ".png", ".jpg", ".jpeg", ".gif", ".ico", ".bmp" };

        //创建过滤器
        public static string Filter()
        {
            // The result has one entry listing every extension, like 所有图片|*.png;*.jpg;..., then
            // one entry per type such as png|*.png, and finally 所有文件|*.*, all joined by |.
            var extArr = ExtArr;
            //描述
            string ext = "";
            for (int i = 0; i < extArr.Length; i++)
            {
                ext = ext + "*" + extArr[i] + ";";
            }
            ext = ext.TrimEnd(';');
            ext = "所有图片|" + ext;
            string ext2 = "";
            for (int i = 0; i < extArr.Length; i++)
            {
                // Split('.')[1] is the text after the leading dot, so ".jpeg" gives the label
                // jpeg.
                ext2 += extArr[i].Split('.')[1] + "|*" + extArr[i] + "|";
            }
            ext2 = ext2.TrimEnd('|');
            string all = "所有文件|*.*";
            return ext + "|" + ext2 + "|" + all;
        }

        /// <summary>
        ///  裁剪图像
        /// </summary>
        /// <param name="img">原图</param>
        /// <param name="maxSize">最大高度 和 最大宽度</param> 
        /// <param name="quality">图片质量%</param>
        /// <returns></returns>
        public static Image Thum(Image img, int maxSize, int quality)
        {
            try
            {
                double imgWidth = img.Width;
                double imgHeight = img.Height;
                double ratio = imgWidth / imgHeight;

                // The longer side becomes maxSize and the other keeps the ratio: 400x200 with
                // maxSize 100 gives 100x50; unlike Pre, smaller images are scaled up too.
                if (imgWidth > imgHeight)
                {
                    imgWidth = maxSize;
                    imgHeight = imgWidth / ratio;
                }
                else
                {
                    imgHeight = maxSize;
                    imgWidth = imgHeight * ratio;
                }

                // The canvas is always maxSize square, so the shorter side leaves white bands;
                // 100x50 in a 100 square is drawn at (0,25).
                Bitmap b = new Bitmap(maxSize, maxSize);
                Graphics g = Graphics.FromImage(b);
                g.FillRectangle(Brushes.White, 0, 0, maxSize, maxSize);
                // Centred within the square.
                g.DrawImage(img, (maxSize - (int)imgWidth) / 2, (maxSize - (int)imgHeight) / 2, (int)imgWidth, (int)imgHeight);
                g.Dispose();
                return Quality(b, quality);
            }
            catch
            {
                // Any exception from scaling, drawing or encoding yields null.
                return null;
            }
        }


        /// <summary>
        /// 预览处理
        /// </summary>
        /// <param name="img"></param>
        /// <param name="maxSize"></param>
        /// <returns></returns>
        public static Image Pre(Image img, int maxSize)
        {

            //处理图片将大于MaxSize的图片压缩到MaxSize
            double imgWidth = img.Width;
            double imgHeight = img.Height;
            // Images already within maxSize on both sides come back as the same instance, not a
            // copy.
            if (imgWidth > maxSize || imgHeight > maxSize)
            {
                double ratio = imgWidth / imgHeight;
                if (imgWidth > imgHeight)
                {
                    imgWidth = maxSize;
                    imgHeight = imgWidth / ratio;
                }
                else
                {
                    imgHeight = maxSize;
                    imgWidth = imgHeight * ratio;
                }
                // Sizes are truncated to whole pixels: 1000x333 at maxSize 300 gives a ratio near
                // 3.003 and a height of 99.9, so 300x99.
                Bitmap b = new Bitmap((int)imgWidth, (int)imgHeight);
                Graphics g = Graphics.FromImage(b);
                g.DrawImage(img, 0, 0, (int)imgWidth, (int)imgHeight);
                g.Dispose();
                return b;
            }
            else
            {
                return img;
            }
        }

        /// <summary>
        /// 质量
        /// </summary>
        /// <param name="img"></param>
        /// <param name="quality"></param>
        /// <returns></returns>
        public static Image Quality(Image img, int quality)
        {
            // The cast needs a Bitmap, and the input is disposed below, so callers must not use it
            // afterwards.
            Bitmap b = (Bitmap)img;
            MemoryStream ms = new MemoryStream();
            ImageCodecInfo eninfo = GetEncoderInfo("image/jpeg");
            EncoderParameters ep = new EncoderParameters(2);
            ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
            ep.Param[1] = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (long)EncoderValue.CompressionCCITT4);
            b.Save(ms, eninfo, ep);
            b.Dispose();
            // The stream is left open because an image read from a stream needs it for the image's
            // lifetime.
            return System.Drawing.Image.FromStream(ms);
        }

        /// <summary>
        /// Draws img1 at its own size, then img2 at (x,y) on top; parts of img2 beyond img1's
        /// bounds are clipped. Unlike the other helpers this is an instance method.
        /// </summary>
        public Image Merge(Image img1, Image img2, int x, int y)
        {
            Bitmap img1Bitmap = new Bitmap(img1);
            Bitmap img2Bitmap = new Bitmap(img2);

            Bitmap outImage = new Bitmap(img1.Width, img1.Height);
            Graphics graphics = Graphics.FromImage(outImage);
            graphics.DrawImage(img1Bitmap, 0, 0, img1.Width, img1.Height);
            graphics.DrawImage(img2Bitmap, x, y, img2.Width, img2.Height);
            graphics.Dispose();
            img1Bitmap.Dispose();
            img2Bitmap.Dispose();
            return outImage;
        }

        /// <summary>
        /// 特征 宽 高 大小 指纹
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        public static string Feature(Image img)
        {
            // The parts are joined by hyphens in the order width, height, encoded length, hash.
            string t = img.Width + "-" + img.Height + "-" + Len(img) + "-" + PX_Img_Similar.GetHash(img);
            return t;
        }

        /// <summary>
        /// 文件大小
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        public static long Len(Image img)
        {
            //计算压缩后的大小 代替获取 文件大小
            MemoryStream ms1 = new MemoryStream();
            img.Save(ms1, ImageFormat.Jpeg);
            long l = ms1.Length;
            ms1.Close();
            ms1.Dispose();
            return l;
        }

        /// <summary>
        /// 获取图片编辑信息
        /// </summary>
        /// <param name="mimeType"></param>
        /// <returns></returns>
        private static ImageCodecInfo GetEncoderInfo(String mimeType)
        {
            // Linear search over the installed encoders by MIME type; returns null if none
            // matches.
            int j;
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            for (j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }
    }
}
