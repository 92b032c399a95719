/*
 * Runs an external program with no window: shellp starts it with standard input, output and error
 * redirected, and shell closes its input, drains the error stream asynchronously, reads all output
 * and waits for exit before returning that output.
 */
using System;
using UnityEngine;
using System.Diagnostics;

[System.Serializable]
public class Shell : MonoBehaviour
{
    public static Process shellp(string filename, string arguments)
    {
        var p = new Process();

        p.StartInfo.Arguments = arguments;
        p.StartInfo.CreateNoWindow = true;
        p.StartInfo.UseShellExecute = false;
        p.StartInfo.RedirectStandardOutput = true;
        p.StartInfo.RedirectStandardInput = true;
        p.StartInfo.RedirectStandardError = true;
        p.StartInfo.FileName = filename;
        p.Start();

        return p;
    }

    public static string shell(string filename, string arguments)
    {
        using var p = shellp(filename, arguments);
        p.StandardInput.Close();
        // Draining the error stream keeps a full error pipe from blocking the child while output
        // is read.
        p.BeginErrorReadLine();
        var result = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return result;
    }
}
