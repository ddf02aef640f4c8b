/*
 * Edits a scoring rubric that is passed in as a string. Each parameter set parses the string into
 * a RubricModel. A click on a score card changes which score of a feature is selected. The
 * component then re-serializes the model through its ToString and sends it to the parent, and
 * recomputes a whole-number percentage that it sends through ScoreChanged. The parsed model is the
 * only working state, and the parent's string is rebuilt from it after every click.
 */
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.DocumentManagement.Services;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Framework;
using Microsoft.Extensions.Localization;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using System.Text.Json;

namespace WelreVio.Sis.DocumentManagement.Components.Documents
{
    public partial class RubricScoringComponent : ComponentBase
    {

        [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] IJSRuntime JSRuntime { get; set; }
        [Inject] IAccessTokenProvider TokenProvider { get; set; }
        [Inject] IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] NavigationManager NavigationManager { get; set; }

        [Parameter]
        public string RubricDocument { get; set; }

        [Parameter]
        public EventCallback<string> RubricDocumentChanged { get; set; }

        [Parameter]
        public int? Score { get; set; }

        [Parameter]
        public EventCallback<int?> ScoreChanged { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        [Parameter]
        public bool Enabled { get; set; }

        /// <summary>
        /// Working copy of the rubric. Every parse replaces it outright, so selections made in
        /// place survive only once they have been written back into RubricDocument.
        /// </summary>
        private RubricModel _model { get; set; } = new RubricModel();


        public string Serialize()
        {
            // Updates the local parameter too, so a re-parse before the parent writes the value
            // back still sees the current selections.
            this.RubricDocument = _model.ToString();
            return _model.ToString();
        }

        protected override void OnParametersSet()
        {
            // Runs on every parameter set, so any parent re-render rebuilds the model from
            // RubricDocument.
            this.ParseDocument();
            base.OnParametersSet();
        }

        private void ParseDocument()
        {
            // A null or empty document gives an empty model rather than an error.
            if (this.RubricDocument != null && this.RubricDocument.Length > 0)
            {
                try
                {
                    this._model = JsonSerializer.Deserialize<RubricModel>(this.RubricDocument, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                catch (Exception e)
                {
                    // Needs a NotificationComponent cascaded from an ancestor. After a failure the
                    // model is reset so the component can still render.
                    this.notifier.ShowError("Error parsing scoring table: " + e.Message);
                    this._model = new RubricModel();
                    Console.WriteLine("Error parsing rubric document.");
                    Console.WriteLine(this.RubricDocument);
                    Console.WriteLine(e.Message);
                }
            }
            else
            {
                this._model = new RubricModel();
            }
            this.StateHasChanged();
        }

        private void HandleScoreCardClick(int featureIndex, int scoreIndex)
        {
            // toggle the clicked score and clear the other scores of the feature
            var featureToSelect = this._model.Features.FirstOrDefault(w => w.Index == featureIndex);
            if (featureToSelect != null)
            {
                // With scores 1, 2 and 3 where 2 is selected, clicking 2 clears all three, and
                // clicking 3 leaves only 3 selected.
                foreach (var score in featureToSelect.Scores)
                {
                    if (score.Index == scoreIndex)
                    {
                        score.Selected = !score.Selected;
                    }
                    else
                    {
                        score.Selected = false;
                    }
                }
                var selectedScore = featureToSelect.Scores.FirstOrDefault(w => w.Selected);
                if (selectedScore != null)
                {
                    // The card's Index is matched against the model-level Scores list to get its
                    // value, so that list must hold a score with the same Index.
                    featureToSelect.SelectedScore = this._model.Scores.First(w => w.Index == selectedScore.Index).Value;
                } else
                {
                    featureToSelect.SelectedScore = 0;
                }
            }
            this.StateHasChanged();
            // The document callback fires before the score is recalculated, then ScoreChanged
            // carries the new value. Neither callback is awaited.
            this.RubricDocumentChanged.InvokeAsync(this.Serialize());
            CalculateScore();

            this.ScoreChanged.InvokeAsync(this.Score);
        }

        private void CalculateScore()
        {
            var scoredWeight = 0m;
            var totalPossibleWeight = 0m;

            // Every feature is measured against the highest score value. Max needs at least one
            // score.
            var maxValue = _model.Scores.Max(m => m.Value);

            this.Score = null;
            if (this._model.Weighted)
            {
                foreach (var feature in this._model.Features)
                {
                    // With max 4, weights 2 and 1, and selections 3 and 4, the scored total is 10
                    // of a possible 12.
                    scoredWeight += (feature.SelectedScore * feature.Weight);
                    totalPossibleWeight += (maxValue * feature.Weight);
                }
            }
            else
            {
                foreach (var feature in this._model.Features)
                {
                    scoredWeight += feature.SelectedScore;
                    totalPossibleWeight += maxValue;
                }
            }

            if (totalPossibleWeight > 0)
            {
                // Rounding to two decimals before scaling gives a whole percent: 10/12 becomes
                // 0.83, which becomes 83.
                var perc = Math.Round((scoredWeight / totalPossibleWeight), 2) * 100;
                this.Score = Convert.ToInt32(perc);
            }

            // Score stays null when there is no possible weight. Otherwise it is capped at 100.
            if (this.Score > 100)
            {
                this.Score = 100;
            }
        }
    }
}
