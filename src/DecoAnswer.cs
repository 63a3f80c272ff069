/*
 * Lights one of two decoration sprites by swapping "_off" and "_on" in their names for a quarter
 * second, then restores the names recorded at Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DecoAnswer : MonoBehaviour
{
    [SerializeField]
    List<UISprite> decos;
    List<string> deco_names = new List<string>();

    void Start()
    {
        deco_names = decos.Select(item => item.spriteName).ToList();
        Init();
    }

    public void Init()
    {
        for(int n = 0; n < decos.Count; n++)
        {
            decos[n].spriteName = deco_names[n];
        }
    }

    public void Play(bool isanswer)
    {
        Init();
        // Cancels any pending restore, so a repeated Play keeps its full 0.25 seconds.
        StopCoroutine("IWait");
        // With isanswer true, on is 1 and off is 0, so decos[1] gets its "_on" name and decos[0]
        // its "_off" name.
        int on = (!isanswer) ? 0 : 1;
        int off = (isanswer) ? 0 : 1;
        decos[on].spriteName = deco_names[on].Replace("_off", "_on");
        decos[off].spriteName = deco_names[off].Replace("_on", "_off");
        StartCoroutine("IWait");
    }

    IEnumerator IWait()
    {
        yield return new WaitForSeconds(0.25f);
        Init();
    }
}
