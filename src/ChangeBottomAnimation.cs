/*
 * Plays named states on an Animator, one method per bottom-menu section, with each state name
 * supplied as an inspector string. Awake publishes the instance. Start then replaces anim with the
 * Animator on the same GameObject, so any call before Start uses the inspector-assigned value.
 */
using System;
using UnityEngine;

public class ChangeBottomAnimation : MonoBehaviour
{
    public Animator anim;
    public String profileString, settingsString, mainString, walletString, shopString;

    public static ChangeBottomAnimation Instance;
    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    public void OpenProfile()
    {
        anim.Play(profileString);
    }

    public void OpenMain()
    {
        anim.Play(mainString);
    }
    public void OpenSettings()
    {
        anim.Play(settingsString);
    }
    
    public void OpenShop()
    {
        anim.Play(shopString);
    }

    public void WalletShop()
    {
        anim.Play(walletString);
    }
    
    // Update is called once per frame
    void Update()
    {

    }
}
