/*
 * Fills two dictionaries with the same four strings at Start, one keyed by E.T1 to E.T4 and one
 * keyed by the int casts of those keys. It then looks up E.T1 a thousand times in each. Both loops
 * do the same work, so only the key type differs between them.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class DETest : MonoBehaviour
{
    private Dictionary<E, string> dic1;
    private Dictionary<int, string> dic2;

    // Use this for initialization
    void Start()
    {
        // Both dictionaries must be filled before the test loops, because the loops read them.
        InitDic1();
        InitDic2();

        Test1();
        Test2();
    }

    private void InitDic1()
    {
        dic1 = new Dictionary<E, string>();
        dic1[E.T1] = "Hello";
        dic1[E.T2] = "Hello2j";
        dic1[E.T3] = "Helloee";
        dic1[E.T4] = "Hellowww";
    }

    private void InitDic2()
    {
        dic2 = new Dictionary<int, string>();
        dic2[(int)E.T1] = "Hello";
        dic2[(int)E.T2] = "Hello2j";
        dic2[(int)E.T3] = "Helloee";
        dic2[(int)E.T4] = "Hellowww";
    }

    private void Test1()
    {
        for(var ii = 0; ii < 1000; ii++)
        {
            string rslt;
            // The looked-up value is thrown away. A missing key would only leave rslt null and
            // would not throw.
            dic1.TryGetValue(E.T1 , out rslt);
        }
    }

    private void Test2()
    {
        // The cast to int is redone on every pass of the loop, so that cost is counted in this
        // test.
        var eInt = E.T1;

        for (var ii = 0; ii < 1000; ii++)
        {
            string rslt;
            dic2.TryGetValue((int)eInt, out rslt);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
