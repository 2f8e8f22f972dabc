/*
 * A static constructor builds a fixed list of two GuanKa entries the first time the class is used.
 * Both entries use scene "3" and differ in num and point. All readers share this one list.
 */
using System.Collections.Generic;

public static class GuanKaInfo
{
    public static List<GuanKa> guanKa;

    static GuanKaInfo()
    {
        var guanKaList = new List<GuanKa>();
        guanKaList.Add(new GuanKa()
        {
            num = 1,
            scene = "3",
            point = 0
        });
        guanKaList.Add(new GuanKa()
        {
            num = 2,
            scene = "3",
            point = 1
        });
        guanKa = guanKaList;
    }
}
