/*
 * Fixed-point angle math in which one degree is 16 integer units and a full turn is 5760. Angle
 * turns a direction vector into such an angle: it scales the components by 256, reduces the slope
 * to a first-quadrant ratio, binary-searches and interpolates a tangent table, then maps the
 * result back to its quadrant. Sin and Cos go the other way, folding any angle into 0 to 90
 * degrees and interpolating a sine table. The integer tangent table is shared state, built on the
 * first Angle call.
 */
using UnityEngine;

public static class MathFix
{
    const int Accuracy_Inter = 8;
    /// <summary>
    /// Coordinates and tangent entries are scaled by 256 (8 fractional bits) so they can be
    /// compared as integers.
    /// </summary>
    const float Accuracy_Scale = 1 << Accuracy_Inter;
    /// <summary>
    /// Angles carry 4 fractional bits; the mask keeps the sixteenth-of-a-degree part (0 to 15), and
    /// Div turns it into a 0 to 1 weight.
    /// </summary>
    public const int Accuracy_Angle = 4;
    public const int Accuracy_Angle_Mask = (1 << Accuracy_Angle) - 1;
    public const float Accuracy_Angle_Mul = 1 << Accuracy_Angle;
    public const float Accuracy_Angle_Div = (float)1 / (1 << Accuracy_Angle);

    /// <summary>
    /// 5760 units make a full turn; halving gives 2880, 1440 and 720 for 180, 90 and 45 degrees.
    /// </summary>
    public const int A_PI_R = (int)(360 * Accuracy_Angle_Mul);
    public const int A_PI = A_PI_R >> 1;
    public const int A_PI_2 = A_PI >> 1;
    public const int A_PI_4 = A_PI >> 2;

    /// <summary>
    /// The tangent table times 256, truncated; it stays null until Angle first runs.
    /// </summary>
    static int[] table_tant_int;

    /// <summary>
    /// Index is the whole degree, 0 to 89; the values rise, which the binary search in
    /// GetTableIndex relies on.
    /// </summary>
    static float[] table_tant = new float[]
    {
        0, 0.01745507f, 0.03492077f, 0.05240778f, 0.06992681f,
0.08748867f, 0.1051042f, 0.1227846f, 0.1405408f, 0.1583844f,
0.176327f, 0.1943803f, 0.2125566f, 0.2308682f, 0.249328f, 0.2679492f,
0.2867454f, 0.3057307f, 0.3249197f, 0.3443276f, 0.3639702f,
0.383864f, 0.4040262f, 0.4244748f, 0.4452287f, 0.4663077f,
0.4877326f, 0.5095255f, 0.5317094f, 0.5543091f, 0.5773503f,
0.6008607f, 0.6248693f, 0.6494076f, 0.6745086f, 0.7002075f,
0.7265425f, 0.7535541f, 0.7812856f, 0.8097841f, 0.8390997f,
0.8692867f, 0.9004041f, 0.9325151f, 0.9656888f, 1, 1.03553f,
1.072369f, 1.110613f, 1.150368f, 1.191754f, 1.234897f, 1.279942f,
1.327045f, 1.376382f, 1.428148f, 1.482561f, 1.539865f, 1.600335f,
 1.664279f, 1.732051f, 1.804048f, 1.880727f, 1.96261f, 2.050304f,
2.144507f, 2.246037f, 2.355853f, 2.475087f, 2.60509f, 2.747477f,
2.904211f, 3.077684f, 3.270853f, 3.487416f, 3.73205f, 4.010781f,
4.331476f, 4.704631f, 5.144556f, 5.671284f, 6.313756f, 7.11537f,
8.144348f, 9.514368f, 11.43006f, 14.30068f, 19.08113f, 28.63626f,
57.29004f
    };

    /// <summary>
    /// Sine for each whole degree from 0 to 90 (91 entries), read by both Sin and Cos.
    /// </summary>
    static float[] table_sin = new float[]
    {
0,
0.01745241f,
0.0348995f,
0.05233596f,
0.06975647f,
0.08715574f,
0.1045285f,
0.1218693f,
0.1391731f,
0.1564345f,
0.1736482f,
0.190809f,
0.2079117f,
0.2249511f,
0.2419219f,
0.258819f,
0.2756374f,
0.2923717f,
0.309017f,
0.3255681f,
0.3420202f,
0.3583679f,
0.3746066f,
0.3907312f,
0.4067366f,
0.4226183f,
0.4383712f,
0.4539905f,
0.4694716f,
0.4848096f,
0.5f,
0.5150381f,
0.5299193f,
0.5446391f,
0.559193f,
0.5735765f,
0.5877852f,
0.601815f,
0.6156615f,
0.6293204f,
0.6427876f,
0.656059f,
0.6691306f,
0.6819984f,
0.6946584f,
0.7071068f,
0.7193398f,
0.7313537f,
0.7431449f,
0.7547096f,
0.7660444f,
0.777146f,
0.7880108f,
0.7986355f,
0.809017f,
0.8191521f,
0.8290375f,
0.8386706f,
0.8480481f,
0.8571673f,
0.8660254f,
0.8746197f,
0.8829476f,
0.8910065f,
0.8987941f,
0.9063078f,
0.9135455f,
0.9205049f,
0.9271839f,
0.9335805f,
0.9396926f,
0.9455186f,
0.9510565f,
0.9563048f,
0.9612617f,
0.9659258f,
0.9702957f,
0.9743701f,
0.9781476f,
0.9816272f,
0.9848078f,
0.9876884f,
0.9902681f,
0.9925461f,
0.9945219f,
0.9961947f,
0.9975641f,
0.9986295f,
0.9993908f,
0.9998477f,
1
    };
    #region Angle Calc
    /// <summary>
    /// Returns the direction of (x, y) in [0, 5760). Components are truncated to 1/256, so smaller
    /// magnitudes count as zero.
    /// </summary>
    internal static int Angle(float x, float y)
    {
        // Check so we don't waste time creating this initially.
        if (table_tant_int == null)
        {
            // Create the int table on demand.
            table_tant_int = new int[table_tant.Length];
            float scale = Accuracy_Scale;
            for (int i = 0; i < table_tant_int.Length; i++)
                table_tant_int[i] = (int)(table_tant[i] * scale);
        }

        int px = (int)(x * Accuracy_Scale);
        int py = (int)(y * Accuracy_Scale);
        // A zero scaled x means straight up or down, or 0 for (0, 0); it also keeps the division
        // below from dividing by zero.
        if (px == 0)
        {
            if (py > 0)
                return A_PI_2;

            if (py < 0)
                return A_PI_2 + A_PI;

            // Special case when input argument is zero.
            return 0;
        }

        // |py*256/px| is the first-quadrant tangent times 256; for example (1, 1) gives 256, which
        // is entry 45, so 720. The shift stays in int range only while |y| is below 32768.
        if (py > 0)
        {
            // Return angle in upper half ]0, 180[ degrees.
            int div = Mathf.Abs((py << 8) / px);

            // Get angle.
            int tmp = GetTableIndex(div);
            return (px >= 0) ? tmp : A_PI - tmp;
        }
        else if (py < 0)
        {
            // Return angle in lower half ]180, 360[ degrees.
            int div = Mathf.Abs((py << 8) / px);

            // Get angle.
            int tmp = GetTableIndex(div);
            // Below the x axis, the result is 360 degrees minus the reference angle on the right
            // and 180 plus it on the left.
            return (px >= 0) ? A_PI_R - tmp : A_PI + tmp;
        }
        else
        {
            if (px >= 0)
                return 0;

            return A_PI;
        }
    }
    public static int Angle(float x1, float y1, float x2, float y2)
    {
        return Angle(x2 - x1, y2 - y1);
    }
    /// <summary>
    /// Returns the angle for div in [0, 1440). An exact hit gives its degree times 16; otherwise
    /// the gap to a neighbouring entry supplies the sixteenths.
    /// </summary>
    static int GetTableIndex(int div)
    {
        int index2 = table_tant_int.Length >> 1;
        int index1 = 0;
        int index3 = table_tant_int.Length - 1;

        while (index1 < index3)
        {
            if (div > table_tant_int[index2])
                index1 = index2 + 1;
            else if (div < table_tant_int[index2])
                index3 = index2 - 1;
            else
                return index2 << Accuracy_Angle;

            // Divide by two.
            index2 = (index1 + index3) >> 1;
        }

        // Interpolate.
        int diff = 0;
        // For example, div 260 lies between entries 45 (256) and 46 (265), which adds 64/9 = 7 and
        // gives 727. Past the last entry nothing is added, so steeper ratios give 1424.
        if (div > table_tant_int[index2])
        {
            if (index2 < (table_tant_int.Length - 1))
                diff = ((div - table_tant_int[index2]) << Accuracy_Angle) / (table_tant_int[index2 + 1] - table_tant_int[index2]);
        }
        else if (div < table_tant_int[index2])
        {
            // The negative difference is subtracted. Scaled entries rise by at least 4 per step,
            // so neither divisor is zero.
            if (index2 > 0)
                diff = (((div - table_tant_int[index2]) - 1) << Accuracy_Angle) / (table_tant_int[index2] - table_tant_int[index2 - 1]);

        }

        // Return weighted average.
        return (index2 << Accuracy_Angle) + diff;
    }
    #endregion

    /// <summary>
    /// Whole turns are added or removed, so -1440 becomes 4320; the loop runs once per turn.
    /// </summary>
    static int ClampDegrees(int p)
    {
        if (p < 0)
        {
            while (p < 0)
                p += A_PI_R;
        }
        else
        {
            while (p >= A_PI_R)
                p -= A_PI_R;
        }
        return p;
    }
    /// <summary>
    /// Blends with an 8-bit weight: diff 0.25 gives weights 192 and 64, so Lerp(0, 256, 0.25) = 64.
    /// </summary>
    public static int Lerp(int a1, int a2, float diff)
    {
        int iScale = 1 << 8;
        int leftDelt = (int)(iScale * diff);
        int rightDelt = iScale - leftDelt;
        return (a1 * rightDelt + a2 * leftDelt) >> 8;
    }
    public static float Sin(int p)
    {
        int index = 0;
        bool sign = true;
        p = ClampDegrees(p);
        if (p <= A_PI_2)
        {
            index = p;
        }
        else if (p <= A_PI)
        {
            index = A_PI - p;
        }
        else if (p <= A_PI + A_PI_2)
        {
            index = p - A_PI;
            sign = false;
        }
        else
        {
            index = A_PI_R - p;
            sign = false;
        }

        // Interpolation.
        int diff = index & Accuracy_Angle_Mask;
        index >>= Accuracy_Angle;
        float value = table_sin[index];
        // Entry 90 has no successor, and exactly 90 degrees has no fraction.
        if (diff != 0 && index < 90)
            value = Mathf.Lerp(value, table_sin[index + 1], diff * Accuracy_Angle_Div);

        return sign ? value : -value;
    }
    public static float Cos(int p)
    {
        int index = 0;
        bool sign = true;
        p = ClampDegrees(p);
        if (p <= A_PI_2)
        {
            index = p;
        }
        else if (p <= A_PI)
        {
            index = A_PI - p;
            // Cosine is negative from 90 to 270 degrees, so here the sign flips in the second and
            // third quadrants.
            sign = false;
        }
        else if (p <= A_PI + A_PI_2)
        {
            index = p - A_PI;
            sign = false;
        }
        else
        {
            index = A_PI_R - p;
        }

        // Interpolation.
        int diff = index & Accuracy_Angle_Mask;
        // Reads sin(90 - degree); 728 reads entry 45 and blends halfway toward 44, which is sin
        // 44.5 = cos 45.5.
        index = 90 - (index >> Accuracy_Angle);
        float value = table_sin[index];
        if (diff != 0 && index > 0)
            value = Mathf.Lerp(table_sin[index - 1], value, 1.0f - (diff * Accuracy_Angle_Div));

        return sign ? value : -value;
    }

    public static int RadiansToFix(float p) { return (int)((p * Mathf.Rad2Deg) * Accuracy_Angle_Mul); }
    /// <summary>
    /// The shift floors, so -1 becomes -1.
    /// </summary>
    public static int FixToDegrees(int p) { return p >> 4; }
    /// <summary>
    /// Degrees with the sign inverted: 1440 becomes -90.
    /// </summary>
    public static float FixToUnity(int angle) { return -angle * Accuracy_Angle_Div; }
    public static int DegreesToFix(float p) { return (int)(p * Accuracy_Angle_Mul); }

}
