/*
 * Static helpers that read device details from Unity's SystemInfo, pick a wired MAC address and an
 * IPv4 host address, check Unity's reachability flag, and pass mailto or web links to
 * Application.OpenURL; they share no state.
 */
using UnityEngine;

using System.Net;
using System.Net.Sockets;

public class DeviceHelper
{
    /// <summary>
    /// Returns a fresh random GUID on each call, so unlike the device identifier it does not stay
    /// the same between calls.
    /// </summary>
    public static string GetSystemUniqueIdenifier()
    {
        return System.Guid.NewGuid().ToString();
    }

    public static string GetDeviceUniqueIdentifier()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public static string GetDeviceModel()
    {
        return SystemInfo.deviceModel;
    }

    public static string GetDeviceOS()
    {
        return SystemInfo.operatingSystem;
    }

    /// <summary>
    /// Takes the first interface of an Ethernet, GigabitEthernet or FastEthernetFx type in
    /// enumeration order, and PhysicalAddress.ToString gives its hex digits with no separators. The
    /// result is empty when no such interface exists or the lookup throws.
    /// </summary>
    public static string GetMacAddress()
    {
        try
        {
            System.Net.NetworkInformation.NetworkInterfaceType networkInterfaceType = System.Net.NetworkInformation.NetworkInterfaceType.Unknown;
            string strMacAddress = string.Empty;

            System.Net.NetworkInformation.NetworkInterface[] arrNetworkInterfaces = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();

            foreach (System.Net.NetworkInformation.NetworkInterface networkInterface in arrNetworkInterfaces)
            {
                networkInterfaceType = networkInterface.NetworkInterfaceType;

                if (networkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Ethernet ||
                   networkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.GigabitEthernet ||
                   networkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.FastEthernetFx)
                {
                    strMacAddress = networkInterface.GetPhysicalAddress().ToString();
                    break;
                }
            }

            return strMacAddress;
        }
        catch
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Resolves this host's own name and returns the first IPv4 address in the list, or an empty
    /// string if there is none; errors from Dns are not caught here.
    /// </summary>
    public static string GetLocalIPAddress()
    {
        IPHostEntry host;
        string strLocalIP = string.Empty;

        host = Dns.GetHostEntry(Dns.GetHostName());
        foreach (IPAddress ip in host.AddressList)
        {
            if (ip.AddressFamily == AddressFamily.InterNetwork)
            {
                strLocalIP = ip.ToString();
                break;
            }
        }

        return strLocalIP;
    }

    public static bool CanUseNetwork()
    {
        // 인터넷 연결에 문제가 있을경우 종료.
        if ((NetworkReachability.NotReachable == Application.internetReachability))
            return false;

        return true;
    }

    public static void OpenMailApp(string mailto, string subject, string body)
    {
        // EscapeURL writes spaces as '+', which a mail client would show literally, so they become
        // %20; a real '+' in the text was already escaped to %2B and is left alone.
        subject = WWW.EscapeURL(subject).Replace("+", "%20");
        body = WWW.EscapeURL(body).Replace("+", "%20");

        Application.OpenURL("mailto:" + mailto + "?subject=" + subject + "&body=" + body);
    }

    public static void OpenWebSite(string url)
    {
        Application.OpenURL(url);
    }
}
