/*
 * Edits a rubric carried as text in RubricDocument. OnInitialized parses that text into _model,
 * falling back to an empty RubricModel on blank or unparseable input. The add handlers grow the
 * score and feature lists, and PopulateFeatureScores then pads each feature to match. Serialize
 * writes the model's ToString text back to the parameter, and the clipboard handlers move that
 * same text through JS interop.
 */
using System.Text.Json;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Utils;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;
using WelreVio.Web.Shared;
using WelreVio.Sis.WebApp.Shared.Services;

namespace WelreVio.Sis.DocumentManagement.Components.DocumentDefinitions
{
    public partial class RubricMatrixComponent
    {
        [Parameter] public string RubricDocument { get; set; }

        private RubricModel _model { get; set; } = new();
        private bool _settingsWindowVisible { get; set; }
        private string _message { get; set; }

        public string Serialize()
        {
            // Writing back keeps later reads of the parameter in step with the edits, while
            // callers use the returned text.
            RubricDocument = _model.ToString();
            return _model.ToString();
        }

        protected override void OnInitialized()
        {
            ParseDocument();
            base.OnInitialized();
        }

        private void ParseDocument()
        {
            // Null or empty text gives a fresh model instead of a deserialization exception.
            if (RubricDocument is not null && RubricDocument.Length > 0)
            {
                try
                {
                    _model = JsonSerializer.Deserialize<RubricModel>(RubricDocument, new JsonSerializerOptions() { PropertyNameCaseInsensitive = true });
                }

                catch (Exception ex)
                {
                    // A parse failure is written to the console and replaced by an empty model, so
                    // the component still renders.
                    _model = new RubricModel();
                    Console.WriteLine("Error parsing rubric document.");
                    Console.WriteLine(RubricDocument);
                    Console.WriteLine(ex.Message);
                }

            }
            else
            {
                _model = new RubricModel();
            }
            StateHasChanged();
        }

        private void AddScoreHandler()
        {
            // The new Index is the count before adding, so indexes follow list position: with 2
            // scores the new one gets Index 2.
            int index = _model.Scores.Count;
            _model.Scores.Add(new RubricScoreDefinition() { Index = index });
            PopulateFeatureScores();
            StateHasChanged();
        }

        private void AddFeatureHandler()
        {
            int index = _model.Features.Count;
            _model.Features.Add(new RubricFeatureDefinition() { Index = index });
            PopulateFeatureScores();
            StateHasChanged();
        }

        private void PopulateFeatureScores()
        {
            foreach (var f in _model.Features)
            {
                // Pads only and never trims. For example, with 3 rubric scores and 1 feature
                // score, it adds entries with Index 1 and 2.
                while (f.Scores.Count < _model.Scores.Count)
                {
                    int index = f.Scores.Count;
                    f.Scores.Add(new RubricScoreDefinition() { Index = index });
                }
            }
        }

        private async Task PasteFromClipboardClickHandler()
        {
            try
            {
                var json = await JSRuntime.InvokeAsync<string>("clipboardCopy.pasteText");
                // The pasted model replaces the current one as is, without padding feature scores.
                // On failure the old model stays and _message is set.
                _model = JsonSerializer.Deserialize<RubricModel>(json, new JsonSerializerOptions() { PropertyNameCaseInsensitive = true });
            }
            catch
            {
                _message = "Paste failed, not a valid rubric object.";
            }
        }

        private async Task CopyToClipboardClickHandler()
        {
            var json = _model.ToString();
            await JSRuntime.InvokeVoidAsync("clipboardCopy.copyText", json);
        }
    }
}
