/*
 * Asks ARCore whether its service is available on this device and stores the answer in _arStatus
 * for other code to read. Start launches the CheckCompatibility coroutine, which waits for the
 * asynchronous availability task and maps each result to an ARCoreStatus value. When ARCore is
 * supported but missing or too old, it opens a two-choice dialog through DialogManager, and a
 * positive answer requests installation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GoogleARCore;

public class ARCoreChecker : MonoBehaviour {

    /// <summary>
    /// Keeps its serialized value until the asynchronous check completes, so reading it during the
    /// first frames can give an earlier answer.
    /// </summary>
    public ARCoreStatus _arStatus;

    void Start()
    {
        StartCoroutine(CheckCompatibility());
    }

    IEnumerator CheckCompatibility()
    {
        var checkTask = Session.CheckApkAvailability();
        // Suspends the coroutine across frames until the task finishes; Result is read only after
        // this.
        yield return checkTask.WaitForCompletion();
        
        switch (checkTask.Result)
        {
            case ApkAvailabilityStatus.UnknownChecking:
                Debug.Log("ARCore: UnknownChecking");
                _arStatus = ARCoreStatus.unknown;
                break;

            case ApkAvailabilityStatus.UnknownError:
                Debug.Log("ARCore: UnknownError");
                _arStatus = ARCoreStatus.unknown;
                yield break;

            case ApkAvailabilityStatus.UnknownTimedOut:
                Debug.Log("ARCore: UnknownTimedOut");
                _arStatus = ARCoreStatus.unknown;

                yield break;
            case ApkAvailabilityStatus.UnsupportedDeviceNotCapable:
                Debug.Log("ARCore: UnsupportedDeviceNotCapable");
                _arStatus = ARCoreStatus.disable;
                yield break;

            // An outdated install is treated like a missing one: both set enableButNotInstalled
            // and offer the install dialog.
            case ApkAvailabilityStatus.SupportedApkTooOld:
                Debug.Log("ARCore: ApkAvailabilityStatus.SupportedApkTooOld");
                _arStatus = ARCoreStatus.enableButNotInstalled;
                ShowInstallARCoreDialog();
                break;

            case ApkAvailabilityStatus.SupportedInstalled:
                Debug.Log("ARCore: SupportedInstalled");

                _arStatus = ARCoreStatus.installed;

                yield break;

            case ApkAvailabilityStatus.SupportedNotInstalled:
                Debug.Log("ARCore: SupportedNotInstalled");
                _arStatus = ARCoreStatus.enableButNotInstalled;
                ShowInstallARCoreDialog();
                yield break;            
        }
    }


    public void ShowInstallARCoreDialog()
    {
        DialogManager dManager = DialogManager.Instance;

        string[] key = { "Install", "No Thanks" };
        string[] text = { "ARCore not installed.", "You need to install ARCore from GooglePlay Store." };

        // Only a Japanese system language swaps in Japanese labels; every other language keeps the
        // English defaults.
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            key[0] = "インストールする";
            key[1] = "また今度";

            text[0] = "ARCoreが必要です。";
            text[1] = "ARを使用するにはGooglePlayストアからARCoreをインストールしてください。";
        }

        dManager.SetLabel(key[0], key[1], string.Empty);
        dManager.ShowSelectDialog(text[0], text[1], (bool result) =>
            {
                // Installation is requested only when the callback reports true; declining leaves
                // _arStatus at enableButNotInstalled.
                if (result)
                    Session.RequestApkInstallation(false);
            });
    }
    

}

public enum ARCoreStatus { unknown, disable, enableButNotInstalled, installed }
