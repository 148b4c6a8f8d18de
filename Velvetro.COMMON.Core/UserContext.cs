/*
 * Detects an expired session on the current request, clears the caller's hasRight flag and throws
 * the known session-expired message.
 */
using System;
using System.Web;

namespace Velvetro.COMMON.Core
{
    /// <summary>
    /// 当前用户上下文
    /// </summary>
    public class UserContext
    {
        /// <summary>
        /// 检查权限：会话已过期（请求仍带会话Cookie，服务端却新建了会话）时拒绝
        /// </summary>
        public static void CheckRight(ref VelvetroReturn velvetro)
        {
            HttpContext context = HttpContext.Current;
            // Outside a web request, or where session state is off, nothing is checked and the
            // call passes.
            if (context == null || context.Session == null)
            {
                return;
            }
            string cookie = context.Request.Headers["Cookie"];
            // A new session while the request still sends a session cookie means the old one
            // lapsed; a first visit sends no such cookie and passes.
            if (context.Session.IsNewSession && cookie != null && cookie.Contains("ASP.NET_SessionId"))
            {
                // Set before the throw so the ref reply still reports no right after the
                // exception.
                velvetro.hasRight = false;
                throw new Exception(VelvetroKnowErrorMsg.dictErrors[VelvetroKnowErrors.SessionExpired]);
            }
        }
    }
}
