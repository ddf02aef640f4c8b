using WelreVio.Sis.WebApp.SPA.Controllers.Students;
using WelreVio.Sis.WebApp.SPA.Views.Students;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.Infrastructure;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Models.Utils;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.DatePicker;
using Telerik.SvgIcons;
using Telerik.Blazor;
using WelreVio.Web.Shared;
using WelreVio.Web.Shared.Common;
using System.Text.Json;
using StudentListModel = WelreVio.Sis.WebApp.Shared.Models.Admissions.StudentListModel;
using Microsoft.AspNetCore.Components.Routing;
using WelreVio.Sis.WebApp.Shared.Models.Addresses;
using WelreVio.Sis.WebApp.Shared.Controllers.Utils;
using WelreVio.Sis.WebApp.Shared.Controllers.Academics;
using WelreVio.Sis.WebApp.Shared.Controllers.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Controllers.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Controllers.Admissions;
using WelreVio.Sis.Communication.Components.Mailer;
using WelreVio.Sis.Communication.Components;
using WelreVio.Sis.Reports.Components;
using WelreVio.Web.Shared.StudentAccounts;
using Document = WelreVio.Sis.WebApp.Shared.Models.StudentDocuments.DocumentListModel;
using WelreVio.Sis.WebApp.Shared.Models.StudentDocuments;
using WelreVio.Web.Shared.AccountsLedgerTransaction;
using WelreVio.Web.Shared.FileUploadTemplate;
using System.Web;
using FileUploadModel = WelreVio.Sis.WebApp.Shared.Models.StudentDocuments.FileUploadModel;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using ApplicantModel = WelreVio.Sis.WebApp.Shared.Models.Admissions.ApplicantModel;
using ApplicantListModel = WelreVio.Sis.WebApp.Shared.Models.Admissions.ApplicantListModel;
using WelreVio.Sis.WebApp.Shared.Controllers.Reports;
using WelreVio.Sis.WebApp.Shared.Models.Reports;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.StudentAccounts
{
    public partial class StudentAccount
    {

    }
}
