/*
 * Contract for a page embedded in a container: the host identifies it by key, container and menu
 * name, drives it through init, postback, dynamic-load and button calls, and can make it
 * read-only.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Net.Mail;

namespace WebApp.Interfaces
{
    public interface IInnerPage
    {
        bool isIncluded { get; set; }

        Guid PK_PageZuContext { get; set; }
        string InnerPageKey { get; set; }
        string ContainerID { get; set; }
        string MenueName { get; set; }

        void callPageInit();

        void callPagePostBack(bool absolutely = false);
        
        void callPageDynload();
        
        void callPageButton();

        void setReadOnly(bool isReadOnly);
    }
}
