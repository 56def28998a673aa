/*
 * Each request it creates gets a 15-second timeout in place of the default.
 */
using System;
using System.Net;

namespace Launcher.modules
{
    public class MyWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri uri)
        {
            WebRequest w = base.GetWebRequest(uri);
            w.Timeout = 15 * 1000; //15 seconds timeout
            return w;
        }
    }
}
