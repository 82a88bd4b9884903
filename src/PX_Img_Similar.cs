using System;
using System.Drawing;

namespace CS {
    /// <summary>
    /// 相似图片
    /// </summary>
    public class PX_Img_Similar {


        /// <summary>
        /// 指纹：缩小到 8x8 灰度，每点亮度不低于平均值记 1，否则记 0，得 16 位十六进制
        /// </summary>
        public static string GetHash(Image img) {
            int[] grays = new int[64];
            using (Bitmap b = new Bitmap(img, 8, 8)) {
                for (int i = 0; i < 64; i++) {
                    Color c = b.GetPixel(i % 8, i / 8);
                    // The weights sum to 100, so the gray value stays in 0..255.
                    grays[i] = (c.R * 30 + c.G * 59 + c.B * 11) / 100;
                }
            }
            int avg = 0;
            foreach (int g in grays)
                avg += g;
            // Integer division truncates. A flat picture has every pixel >= avg, so it hashes to
            // all ones.
            avg /= 64;
            ulong hash = 0;
            for (int i = 0; i < 64; i++)
                if (grays[i] >= avg)
                    hash |= 1UL << i;
            return hash.ToString("x16");
        }

    }
}
