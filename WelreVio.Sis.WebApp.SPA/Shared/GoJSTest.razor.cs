/*
 * Wraps calls to the JavaScript functions initGoJS, saveDiagram and loadDiagram. initGoJS runs
 * after a render while _initComplete is still false.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace WelreVio.Sis.WebApp.SPA.Shared
{
    public class GoJSComponent : ComponentBase
    {
        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        private bool _initComplete { get; set; } = false;

        protected override async void OnAfterRender(bool firstRender)
        {
            if (_initComplete == false)
            {
                await JSRuntime.InvokeAsync<string>("initGoJS");
                _initComplete = true;
            }
        }

        /// <summary>
        /// Save and Load are async void, so callers cannot await them and the returned string is
        /// discarded.
        /// </summary>
        protected async void Save()
        {
            await JSRuntime.InvokeAsync<string>("saveDiagram");
        }

        protected async void Load()
        {
            await JSRuntime.InvokeAsync<string>("loadDiagram");
        }
    }
}
