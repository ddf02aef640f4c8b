/*
 * Declares the services the rubric matrix component receives through dependency injection, shared
 * with the other part of the partial class. JSRuntime drives the clipboard copy and paste handlers
 * there.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using WelreVio.Web.Shared.InputComponents;
using System.Text.Json;
using Telerik.SvgIcons;
using static Telerik.SvgIcons.SvgIcon;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using System.Net.Http;

namespace WelreVio.Sis.DocumentManagement.Components.DocumentDefinitions
{
    public partial class RubricMatrixComponent
    {
        /// <summary>
        /// The framework sets injected properties before OnInitialized runs, so the null!
        /// initializers only quiet nullable warnings and are never the value actually read.
        /// </summary>
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;
        [Inject] private IJSRuntime JSRuntime { get; set; } = null!;
        [Inject] private IAccessTokenProvider TokenProvider { get; set; } = null!;
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = null!;
        [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    }
}
