using System;
using System.Drawing;
using CS;
using Xunit;

public class PX_ImgTests {
    // Left half red, right half blue, or the other way round.
    static Bitmap Draw(int w, int h, bool redLeft = true) {
        Bitmap b = new Bitmap(w, h);
        using (Graphics g = Graphics.FromImage(b)) {
            g.FillRectangle(redLeft ? Brushes.Red : Brushes.Blue, 0, 0, w / 2, h);
            // w - w / 2 covers the odd column of an odd width.
            g.FillRectangle(redLeft ? Brushes.Blue : Brushes.Red, w / 2, 0, w - w / 2, h);
        }
        return b;
    }

    static bool Near(Color c, Color want) {
        // A tolerance of 40 per channel allows for blending from scaling and compression.
        return Math.Abs(c.R - want.R) < 40 && Math.Abs(c.G - want.G) < 40 && Math.Abs(c.B - want.B) < 40;
    }

    [Fact]
    public void Filter() {
        Assert.Equal("所有图片|*.png;*.jpg;*.jpeg;*.gif;*.ico;*.bmp|png|*.png|jpg|*.jpg|jpeg|*.jpeg|gif|*.gif|ico|*.ico|bmp|*.bmp|所有文件|*.*", PX_Img.Filter());
    }

    [Fact]
    public void ThumCentresAWidePicture() {
        // 800×400 scales to 200×100 and is centred in a 200 square, with 50 white rows above and
        // below.
        Bitmap t = (Bitmap)PX_Img.Thum(Draw(800, 400), 200, 90);
        Assert.Equal(200, t.Width);
        Assert.Equal(200, t.Height);
        Assert.True(Near(t.GetPixel(100, 10), Color.White));
        Assert.True(Near(t.GetPixel(50, 100), Color.Red));
        Assert.True(Near(t.GetPixel(150, 100), Color.Blue));
        Assert.True(Near(t.GetPixel(100, 190), Color.White));
    }

    [Fact]
    public void PreQualityMergeLen() {
        Image p = PX_Img.Pre(Draw(1000, 500), 400);
        // Width 1000 to 400 keeps the 2:1 ratio: 400×200.
        Assert.Equal(new Size(400, 200), p.Size);
        Image small = Draw(40, 20);
        // A picture already narrower than the limit comes back as the same object.
        Assert.Same(small, PX_Img.Pre(small, 400));

        Image q = PX_Img.Quality(Draw(100, 100), 50);
        Assert.Equal(new Size(100, 100), q.Size);
        Assert.True(Near(((Bitmap)q).GetPixel(10, 50), Color.Red));

        Bitmap m = (Bitmap)new PX_Img().Merge(Draw(100, 100), Draw(200, 200), 90, 0);
        // The result takes the size of the first picture.
        Assert.Equal(new Size(100, 100), m.Size);
        Assert.True(Near(m.GetPixel(10, 50), Color.Red));
        Assert.True(Near(m.GetPixel(95, 50), Color.Red));

        Assert.True(PX_Img.Len(Draw(300, 300)) < PX_Img.Len(Draw(3000, 3000)));
    }

    [Fact]
    public void FeatureFingerprintFollowsThePicture() {
        string big = PX_Img.Feature(Draw(400, 200));
        string small = PX_Img.Feature(Draw(80, 40));
        Assert.StartsWith("400-200-" + PX_Img.Len(Draw(400, 200)) + "-", big);
        // The fourth field, the fingerprint, is the same for one picture drawn at two sizes.
        Assert.Equal(big.Split('-')[3], small.Split('-')[3]);
        Assert.NotEqual(big.Split('-')[3], PX_Img.Feature(Draw(400, 200, false)).Split('-')[3]);
    }
}
