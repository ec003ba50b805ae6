/*
 * Keeps the last woken script as a static instance, beside a banner flag and reward callback.
 */
using System;
using UnityEngine;

public class QuangCao : MonoBehaviour
{
    public static QuangCao Instance;
    public bool isShowBanner;
    public static Action OnRewardComplete;

    void Awake()
    {
        Instance = this;
    }
}
