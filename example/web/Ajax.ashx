<%@ WebHandler Language="C#" Class="Ajax" %>

using System.Web;
using System.Web.SessionState;
using Velvetro.COMMON.Core;

/// <summary>
/// The site's handler: every Ajax request goes to VelvetroAjaxHelper.
/// </summary>
public class Ajax : IHttpHandler, IRequiresSessionState
{
    public void ProcessRequest(HttpContext context)
    {
        context.Response.ContentType = "application/json";
        context.Response.Write(VelvetroAjaxHelper.GetResponse(context));
    }

    public bool IsReusable
    {
        get { return false; }
    }
}
