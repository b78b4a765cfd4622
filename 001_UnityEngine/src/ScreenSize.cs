/// <summary>
/// A serializable width-by-height pair with value equality, a 0x0 invalid marker, an invalid test
/// that also rejects negative sizes, a width-then-height comparison for sorting, and a "WxH" string
/// form.
/// </summary>
[System.Serializable]
public struct ScreenSize
{
    [UnityEngine.SerializeField]
    public int width;

    [UnityEngine.SerializeField]
    public int height;

    public ScreenSize(int width, int height)
    {
        this.width = width;
        this.height = height;
    }

    public static ScreenSize invalid
    {
        get
        {
            return new ScreenSize(0, 0);
        }
    }

    public static bool IsInvalid(ScreenSize screenSize)
    {
        // A zero or negative value on either side counts as invalid, so 1920x0 and -1x720 both
        // fail.
        return screenSize.width <= 0 || screenSize.height <= 0;
    }

    public bool isInvalid
    {
        get
        {
            return IsInvalid(this);
        }
    }

    public override string ToString()
    {
        // For example, a size of 1920 by 1080 prints as "1920x1080".
        return width + "x" + height;
    }

    public static int SortScreenSize(ScreenSize x, ScreenSize y)
    {
        // Width decides first and height only breaks ties. 1280x720 against 1920x1080 gives -640,
        // so the smaller width sorts earlier; 1920x1080 against 1920x1200 gives -120.
        var sortedOrderByWidth = x.width - y.width;
        if (sortedOrderByWidth != 0)
        {
            return sortedOrderByWidth;
        }
        return x.height - y.height;
    }

    public static bool operator ==(ScreenSize x, ScreenSize y)
    {
        return x.width == y.width && x.height == y.height;
    }

    public static bool operator !=(ScreenSize x, ScreenSize y)
    {
        return x.width != y.width || x.height != y.height;
    }

    public override bool Equals(object obj)
    {
        if(obj == null)
        {
            return false;
        }

        if(!(obj is ScreenSize))
        {
            return false;
        }

        // Returns false for null and for any boxed value that is not a ScreenSize, so it never
        // throws on a bad cast.
        return ((ScreenSize)obj).width == width && ((ScreenSize)obj).height == height;
    }

    public override int GetHashCode()
    {
        // Sizes that are equal always hash alike: 1920x1080 gives 1920*9719+1080 = 18661560.
        return width.GetHashCode() * 9719 + height.GetHashCode();
    }
}
