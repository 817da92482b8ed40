/*
 * Checks the shared helper extensions against small hand-built Unity objects: an AES round trip,
 * random picks from arrays, lists and lazy sequences, box-collider and bounds corners, layer-mask
 * arithmetic, vector mirroring, 360-degree angles and random ranges, and scrolling a child into
 * view. Each test builds its own objects on the engine base class and asserts exact results, so
 * the numbers below double as worked examples of each helper's math.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class HelpersTests : EngineTest
{
    [Fact]
    public void AesDecryptGivesBackWhatEncryptHid()
    {
        byte[] text = Encoding.Unicode.GetBytes("Slot 1: level 3, 120 coins");

        byte[] hidden = AES.Encrypt(text);

        // The cipher bytes must differ from the plain text, and decrypting them must restore every
        // byte of the Unicode string.
        Assert.NotEqual(text, hidden);
        Assert.Equal(text, AES.Decrypt(hidden));
    }

    [Fact]
    public void RandomElementReachesEveryElementAndNoOther()
    {
        string[] items = { "a", "b", "c" };
        var seen = new HashSet<string>();
        // Three hundred rounds of three call forms make it vanishingly unlikely that any of three
        // items is never drawn. The set keeps only distinct picks, so matching the sorted set to
        // the items also rules out any value outside them.
        for (int i = 0; i < 300; i++)
        {
            seen.Add(items.RandomElement());
            seen.Add(items.ToList().RandomElement());
            seen.Add(items.Where(item => item != null).RandomElement());
        }

        Assert.Equal(items, seen.OrderBy(s => s));
    }

    [Fact]
    public void BoxCornersRunTopLeftBottomLeftBottomRightTopRight()
    {
        var gameObject = new GameObject("Box");
        gameObject.transform.position = new Vector3(5, 5);
        gameObject.transform.localScale = new Vector3(2, 1, 1);
        var box = gameObject.AddComponent<BoxCollider2D>();
        box.size = new Vector2(2, 1);
        box.offset = new Vector2(1, 0);
        var corners = new Vector2[4];

        box.GetBoxCollider2DCorners(corners);

        // The world width is size 2 times scale 2 = 4, and the centre sits offset 1 times scale 2
        // = 2 right of x 5, at 7, so x runs 5 to 9. Height 1 gives y 4.5 to 5.5, and the order is
        // top-left, bottom-left, bottom-right, top-right.
        Assert.Equal(new[] { new Vector2(5, 5.5f), new Vector2(5, 4.5f), new Vector2(9, 4.5f), new Vector2(9, 5.5f) }, corners);

        gameObject.transform.localScale = Vector3.one;
        // At scale 1 the centre is 6 and the width 2, so x runs 5 to 7; the bounds overload, given
        // the transform, yields corners in the same order.
        box.bounds.GetCorners(gameObject.transform, corners);

        Assert.Equal(new[] { new Vector2(5, 5.5f), new Vector2(5, 4.5f), new Vector2(7, 4.5f), new Vector2(7, 5.5f) }, corners);
    }

    [Fact]
    public void LayerMaskMatchesSharedLayersAndFindsTheHighestLayer()
    {
        LayerMask mask = 1 << 3;
        var onThree = new GameObject("On three") { layer = 3 };
        var onTwo = new GameObject("On two") { layer = 2 };

        Assert.True(mask.Match(onThree));
        Assert.False(mask.Match(onTwo));
        Assert.True(mask.Match(onThree.transform));
        Assert.False(mask.Match((LayerMask)(1 << 2)));
        // Layers 2 and 3 are bits 0b0100 and 0b1000, and Combine returns their union 0b1100.
        // GetLayerIndex gives 3 for the single bit 1 << 3, while Add and Subtract below change the
        // mask in place.
        Assert.Equal(0b1100, mask.Combine(1 << 2).value);
        Assert.Equal(3, mask.GetLayerIndex());

        mask.Add(1 << 2);
        Assert.Equal(0b1100, mask.value);
        mask.Subtract(1 << 3);
        Assert.Equal(0b0100, mask.value);
    }

    [Fact]
    public void VectorMirrorAngleAndRandomRanges()
    {
        // A vector of length 4 at 30 degrees: cos 30° on x and sin 30° = 0.5 on y, both scaled by
        // 4.
        Vector2 thirty = new Vector2((float)System.Math.Cos(System.Math.PI / 6), 0.5f) * 4;

        Vector2 mirrored = thirty.Mirror(90f);

        // Mirroring 30 degrees across the 90-degree axis gives 180 - 30 = 150 degrees. The
        // magnitude of 1 shows that Mirror returns a unit vector although the input had length 4.
        Assert.Equal(150f, Vector2.SignedAngle(Vector2.right, mirrored), 3);
        Assert.Equal(1f, mirrored.magnitude, 4);
        Assert.Equal(150f, Vector2.SignedAngle(Vector2.right, thirty.Mirror(Vector2.up)), 3);
        // Angle360 measures from right round to down as 270 degrees where a signed angle would
        // give -90.
        Assert.Equal(270f, Vector2.right.Angle360(Vector2.down), 3);

        var rounded = new HashSet<int>();
        for (int i = 0; i < 400; i++)
        {
            rounded.Add(new Vector2(2.4f, 4.6f).RandomRoundedInt());
            Assert.InRange(new Vector2(1f, 2f).RandomValue(), 1f, 2f);
        }
        // Over 400 draws from the range 2.4 to 4.6, the rounded results are expected to be exactly
        // 2, 3, 4 and 5. Every plain random value must stay within its 1 to 2 range.
        Assert.Equal(new[] { 2, 3, 4, 5 }, rounded.OrderBy(n => n));
    }

    [Fact]
    public void BringChildIntoViewScrollsTheChildToTheViewportTopWithinTheContent()
    {
        RectTransform viewport = Rect("Viewport", null, new Vector2(100, 100));
        RectTransform content = Rect("Content", viewport, new Vector2(100, 500));
        RectTransform middle = Rect("Middle", content, new Vector2(100, 50));
        middle.localPosition = new Vector3(0, -250);
        RectTransform last = Rect("Last", content, new Vector2(100, 50));
        last.localPosition = new Vector3(0, -450);
        var scroll = new GameObject("Scroll").AddComponent<UnityEngine.UI.ScrollRect>();
        scroll.viewport = viewport;
        scroll.content = content;

        scroll.BringChildIntoView(middle);
        // Rect gives every rect a top-left pivot, so the middle child sits 250 down the content.
        // Bringing it to the viewport top moves the content up by 250.
        Assert.Equal(new Vector3(0, 250), content.localPosition);

        scroll.BringChildIntoView(last);
        // The last child, 450 down, would need 450, but a 500-tall content in a 100-tall viewport
        // can scroll only 500 - 100 = 400.
        Assert.Equal(new Vector3(0, 400), content.localPosition);
    }

    /// <summary>
    /// With the pivot at the top-left, local y positions measure straight down from the parent's
    /// top edge. SetParent with false keeps the local values instead of the world position.
    /// </summary>
    private static RectTransform Rect(string name, Transform parent, Vector2 size)
    {
        var rect = new GameObject(name).AddComponent<RectTransform>();
        rect.SetParent(parent, false);
        rect.pivot = new Vector2(0, 1);
        rect.sizeDelta = size;
        return rect;
    }
}
