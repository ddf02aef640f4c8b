/*
 * Renders and drives the page at /home/mydashboards, where the user keeps named dashboards of
 * report tiles, each stored as a user-profile preference. RefreshData loads the report catalogue
 * and the preferences and splits them into dashboard models and the key of the default one.
 * ShowSelectedDashboard then turns the chosen dashboard's saved tile-layout JSON back into the
 * ordered list reportsSelected and reapplies sizes and order to the tile layout. The render method
 * draws a toolbar, two dialogs, hint panels and one tile per entry of reportsSelected, each
 * hosting a ReportSelection kept by report id for the tile menu actions. Every tile change (add,
 * remove, reorder, resize, new dashboard) ends in SaveDashboardLayoutState, which reads the live
 * layout and writes the whole dashboard back under its key, so tiles must be rendered before it
 * runs. IsRendered holds a loader overlay in place until the first post-render load has finished.
 */
#pragma warning disable CS1591, CS0108, BL0005
// Disable missing XML comment warnings for the generated code.
#pragma warning disable 1573

#nullable restore
#pragma warning restore 1591

namespace WelreVio.Sis.WebApp.SPA.Pages
{
    #line hidden
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.Json;
    using System.Threading.Tasks;
    using System.Web;
    using Microsoft.AspNetCore.Components;
#nullable restore
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.Extensions.Localization;
    using Telerik.Blazor;
    using Telerik.Blazor.Components;
    using Telerik.FontIcons;
    using WelreVio.Sis.WebApp.Shared;
    using WelreVio.Sis.WebApp.Shared.Services;
    using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;


    [Microsoft.AspNetCore.Components.RouteAttribute("/home/mydashboards")]
    public class MyDashboard : Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// Builds the page on every render. The integer passed with each builder call is that call
        /// site's sequence number, which the diff uses to match nodes between renders, so a call
        /// moved elsewhere must keep its own number. The content block is built even while loading,
        /// only hidden, so the tile layout and its reference already exist when data arrives.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Until OnAfterRenderAsync finishes its first load, a full-height centred loader is
            // drawn above the content. HandleAddDashboard also clears IsRendered to bring the
            // loader back while a new dashboard is built.
            if (!IsRendered) {
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "style", "display: flex; justify-content: center;align-items: center;width: 100%;height: 100vh;");
                __builder.OpenElement(2, "div");
                __builder.AddAttribute(3, "class", "p-4");
                __builder.AddAttribute(4, "style", "position: relative;");
                __builder.OpenComponent<Telerik.Blazor.Components.TelerikLoaderContainer>(5);
                __builder.AddComponentParameter(6, "Visible", (
#nullable restore
#line 9 "MyDashboard.rzc"
                         !IsRendered

#line default
#line hidden
#nullable disable
                ));
                __builder.AddComponentParameter(7, "LoaderPosition", Telerik.Blazor.Components.LoaderPosition.Start);
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();
            }
            __builder.OpenElement(8, "div");
            __builder.AddAttribute(9, "class", "p-4");
            // The content stays in the tree while loading but is hidden with display:none, so the
            // tile layout still renders and its reference is captured.
            __builder.AddAttribute(10, "style", 
#nullable restore
#line 12 "MyDashboard.rzc"
             IsRendered ? "" : "display: none"

#line default
#line hidden
#nullable disable
            );
            __builder.OpenElement(11, "div");
            __builder.AddAttribute(12, "style", "margin:20px;");
#nullable restore
#line 13 "MyDashboard.rzc"
 // With a dashboard selected, the header passes the user-typed Name to the localizer as its key;
 // without one it shows the generic title.
 if (_dashboardSelectedToView != null)
            {

#line default
#line hidden
#nullable disable
                __builder.OpenElement(13, "span");
                __builder.AddAttribute(14, "class", "h5");
                __builder.AddContent(15, 
#nullable restore
#line 15 "MyDashboard.rzc"
                          _loc[_dashboardSelectedToView.Name]

#line default
#line hidden
#nullable disable
                );
                __builder.CloseElement();
#nullable restore
#line 16 "MyDashboard.rzc"
            }
            else
            {

#line default
#line hidden
#nullable disable
                __builder.OpenElement(16, "span");
                __builder.AddAttribute(17, "class", "h5");
                __builder.AddContent(18, 
#nullable restore
#line 19 "MyDashboard.rzc"
                          _loc["MY_DASHBOARDS"]

#line default
#line hidden
#nullable disable
                );
                __builder.CloseElement();
#nullable restore
#line 20 "MyDashboard.rzc"
            }

#line default
#line hidden
#nullable disable
            __builder.CloseElement();
            __builder.AddContent(19, "\n\n    ");
            __builder.OpenElement(20, "div");
            __builder.AddAttribute(21, "style", "margin-bottom:20px;");
            // Toolbar items, in order: label, dashboard picker, delete button, default checkbox,
            // spacer, add-report button, separator and create button. The delete, default and
            // add-report items are hidden while nothing is selected, since their handlers read
            // _dashboardSelectedToView.Key or save its state.
            __builder.OpenComponent<Telerik.Blazor.Components.TelerikToolBar>(22);
            __builder.AddAttribute(23, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<Telerik.Blazor.Components.ToolBarTemplateItem>(24);
                __builder2.AddAttribute(25, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenElement(26, "span");
                    __builder3.AddContent(27, 
#nullable restore
#line 25 "MyDashboard.rzc"
                     _loc["YOUR_DASHBOARDS"]

#line default
#line hidden
#nullable disable
                    );
                    __builder3.AddContent(28, ":");
                    __builder3.CloseElement();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddContent(29, "\n            ");
                __builder2.OpenComponent<Telerik.Blazor.Components.ToolBarTemplateItem>(30);
                __builder2.AddAttribute(31, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
#nullable restore
#line 29 "MyDashboard.rzc"
                     // Dashboard picker: lists _myDashboards by Name with Key as the value and
                     // shows _dashboardSelectedToViewKey. Each pick is forwarded to
                     // HandleDashboardChanged rather than written straight into the field. The
                     // final false disallows typed custom entries.
                     __Blazor.WelreVio.Sis.WebApp.SPA.Pages.MyDashboard.TypeInference.CreateTelerikComboBox_0<WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.MyDashboardModel, System.String>(__builder3, 32, 33, "250px", 34, _myDashboards, 35, _dashboardSelectedToViewKey, 36, () => _dashboardSelectedToViewKey, 37, "Name", 38, "Key", 39, EventCallback.Factory.Create<System.String>(this, (System.String v) => HandleDashboardChanged(v)), 40, false);

#line default
#line hidden
#nullable disable
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddContent(41, "\n            ");
                __builder2.OpenComponent<Telerik.Blazor.Components.ToolBarTemplateItem>(42);
                __builder2.AddComponentParameter(43, "Visible", _dashboardSelectedToView != null);
                __builder2.AddAttribute(44, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Telerik.Blazor.Components.TelerikButton>(45);
                    __builder3.AddAttribute(46, "ThemeColor", "dark");
                    __builder3.AddAttribute(47, "Icon", 
#nullable restore
#line 33 "MyDashboard.rzc"
                                                            FontIcon.Trash

#line default
#line hidden
#nullable disable
                    );
                    __builder3.AddAttribute(48, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
#line 33 "MyDashboard.rzc"
                                                                                               HandleDeleteDashboard

#line default
#line hidden
#nullable disable
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddContent(49, "\n            ");
                __builder2.OpenComponent<Telerik.Blazor.Components.ToolBarTemplateItem>(50);
                __builder2.AddComponentParameter(51, "Visible", _dashboardSelectedToView != null);
                __builder2.AddAttribute(52, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenElement(53, "label");
                    // The checkbox shows IsDefaultDashboardShowingCurrently, which RefreshData and
                    // HandleChangeDefaultDashboard keep current. Toggling it calls
                    // HandleChangeDefaultDashboard with the new value, which stores or deletes the
                    // default preference.
                    __builder3.OpenComponent<Telerik.Blazor.Components.TelerikCheckBox<System.Boolean>>(54);
                    __builder3.AddAttribute(55, "Value", 
#nullable restore
#line 39 "MyDashboard.rzc"
                                                                     IsDefaultDashboardShowingCurrently

#line default
#line hidden
#nullable disable
                    );
                    __builder3.AddAttribute(56, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, 
#nullable restore
#line 39 "MyDashboard.rzc"
                                                                                                                  HandleChangeDefaultDashboard

#line default
#line hidden
#nullable disable
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddContent(57, "\n                    ");
                    __builder3.AddContent(58, 
#nullable restore
#line 40 "MyDashboard.rzc"
                     _loc["IS_DEFAULT_DASHBOARD"]

#line default
#line hidden
#nullable disable
                    );
                    __builder3.AddContent(59, "?\n                ");
                    __builder3.CloseElement();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddContent(60, "\n\n            ");
                __builder2.OpenComponent<Telerik.Blazor.Components.ToolBarSpacer>(61);
                __builder2.CloseComponent();
                __builder2.AddContent(62, "\n            ");
                __builder2.OpenComponent<Telerik.Blazor.Components.ToolBarButton>(63);
                __builder2.AddAttribute(64, "ThemeColor", "primary");
                __builder2.AddComponentParameter(65, "Visible", _dashboardSelectedToView != null);
                // Only opens the add-report dialog; the report itself is added later by
                // HandleAddReportToDashboard from that dialog's button.
                __builder2.AddAttribute(66, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => {
                        ViewAddNewReportDashboard = true;
                    }
                ));
                __builder2.AddAttribute(67, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(68, 
#nullable restore
#line 53 "MyDashboard.rzc"
                    _loc["ADD_NEW_REPORT_TO_DASHBOARD"]

#line default
#line hidden
#nullable disable
                    );
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddContent(69, "\n\n            ");
                __builder2.OpenComponent<Telerik.Blazor.Components.ToolBarSeparator>(70);
                __builder2.CloseComponent();
                __builder2.AddContent(71, "\n            ");
                __builder2.OpenComponent<Telerik.Blazor.Components.ToolBarButton>(72);
                __builder2.AddAttribute(73, "ThemeColor", "primary");
                // Always visible, because creating a dashboard does not need a current selection.
                __builder2.AddAttribute(74, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => {
                        ViewAddNewDashboard = true;
                    }
                ));
                __builder2.AddAttribute(75, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(76, 
#nullable restore
#line 60 "MyDashboard.rzc"
                    _loc["CREATE_NEW_DASHBOARD"]

#line default
#line hidden
#nullable disable
                    );
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddContent(77, "\n\n\n\n    ");
            // Create-dashboard dialog, shown while ViewAddNewDashboard is true. It has no close
            // button, so it closes only through HandleCancelAddDashboard or a successful
            // HandleAddDashboard.
            __builder.OpenComponent<Telerik.Blazor.Components.TelerikDialog>(78);
            __builder.AddComponentParameter(79, "Visible", ViewAddNewDashboard);
            __builder.AddComponentParameter(80, "ShowCloseButton", false);
            __builder.AddComponentParameter(81, "Width", "400px");
            __builder.AddComponentParameter(82, "Height", "fit-content");
            __builder.AddAttribute(83, "DialogTitle", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(84, 
#nullable restore
#line 68 "MyDashboard.rzc"
               _loc["ADD_NEW_DASHBOARD"]

#line default
#line hidden
#nullable disable
                );
            }
            ));
            __builder.AddAttribute(85, "DialogContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<Telerik.Blazor.Components.TelerikForm>(86);
                // The form edits _dashboardNew. OnValidSubmit and the Save button both lead to
                // HandleAddDashboard, which runs validation again itself through _formRef.
                __builder2.AddAttribute(87, "Model", 
#nullable restore
#line 70 "MyDashboard.rzc"
                       _dashboardNew

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(88, "OnValidSubmit", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, 
#nullable restore
#line 70 "MyDashboard.rzc"
                                                           HandleAddDashboard

#line default
#line hidden
#nullable disable
                ));
                // DataAnnotationsValidator applies the validation attributes on the model's
                // properties, and ValidationSummary lists any failures above the fields.
                __builder2.AddAttribute(89, "FormValidation", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Microsoft.AspNetCore.Components.Forms.DataAnnotationsValidator>(90);
                    __builder3.CloseComponent();
                    __builder3.AddContent(91, "\n                    ");
                    __builder3.OpenComponent<Microsoft.AspNetCore.Components.Forms.ValidationSummary>(92);
                    __builder3.CloseComponent();
                }
                ));
                __builder2.AddAttribute(93, "FormItems", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Telerik.Blazor.Components.FormItem>(94);
                    __builder3.AddComponentParameter(95, "Class", "mr-2");
                    __builder3.AddComponentParameter(96, "LabelText", 
#nullable restore
#line 76 "MyDashboard.rzc"
                                  _loc["NAME"] + "*"

#line default
#line hidden
#nullable disable
                    );
                    __builder3.AddComponentParameter(97, "Field", "Name");
                    __builder3.CloseComponent();
                    __builder3.AddContent(98, "\n                    ");
                    __builder3.OpenComponent<Telerik.Blazor.Components.FormItem>(99);
                    __builder3.AddComponentParameter(100, "Field", "DashboardType");
                    // Dashboard type uses a template so the combo box can take its choices from
                    // _dashboardTypes (text Name, value Id) and bind straight to the enum
                    // DashboardType. HandleAddDashboard later switches on that value to pick the
                    // default report set.
                    __builder3.AddAttribute(101, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenElement(102, "label");
                        __builder4.AddAttribute(103, "for", "DashboardTypeId");
                        __builder4.AddAttribute(104, "class", "k-label k-form-label");
                        __builder4.AddContent(105, 
#nullable restore
#line 77 "MyDashboard.rzc"
                                                                                          $"{_loc["DASHBOARD_TYPE"]}*:"

#line default
#line hidden
#nullable disable
                        );
                        __builder4.CloseElement();
                        __builder4.AddContent(106, "\n                            ");
#nullable restore
#line 79 "MyDashboard.rzc"
                         // CreateInferred writes each pick straight into
                         // _dashboardNew.DashboardType. The id "DashboardTypeId" ties the combo
                         // box to the label above it.
                         __Blazor.WelreVio.Sis.WebApp.SPA.Pages.MyDashboard.TypeInference.CreateTelerikComboBox_2<WelreVio.Sis.WebApp.Shared.Models.SelectOptionModel, WelreVio.Sis.WebApp.Shared.Models.ConstantLists.SystemConfigurationConstantListsValues.DashboardTypesEnum>(__builder4, 107, 108, _dashboardTypes, 109, "Id", 110, "Name", 111, "DashboardTypeId", 112, _dashboardNew.DashboardType, 113, EventCallback.Factory.Create<WelreVio.Sis.WebApp.Shared.Models.ConstantLists.SystemConfigurationConstantListsValues.DashboardTypesEnum>(this, EventCallback.Factory.CreateInferred(this, __value => _dashboardNew.DashboardType = __value, _dashboardNew.DashboardType)), 114, () => _dashboardNew.DashboardType);

#line default
#line hidden
#nullable disable
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddContent(115, "\n                    ");
                    __builder3.OpenComponent<Telerik.Blazor.Components.FormItem>(116);
                    __builder3.AddComponentParameter(117, "Class", "mr-2");
                    __builder3.AddComponentParameter(118, "LabelText", 
#nullable restore
#line 82 "MyDashboard.rzc"
                                      _loc["MAKE_THIS_THE_DEFAULT_DASHBOARD"] + "? *"

#line default
#line hidden
#nullable disable
                    );
                    __builder3.AddComponentParameter(119, "Field", "IsDefaultDashboard");
                    __builder3.CloseComponent();
                }
                ));
                __builder2.AddAttribute(120, "FormButtons", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Telerik.Blazor.Components.TelerikButton>(121);
                    __builder3.AddAttribute(122, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
#line 86 "MyDashboard.rzc"
                                                                                    HandleCancelAddDashboard

#line default
#line hidden
#nullable disable
                    ));
                    __builder3.AddAttribute(123, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.AddContent(124, 
#nullable restore
#line 86 "MyDashboard.rzc"
                                                                                                                       _loc["CANCEL"]

#line default
#line hidden
#nullable disable
                        );
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddContent(125, "\n                    ");
                    __builder3.OpenComponent<Telerik.Blazor.Components.TelerikButton>(126);
                    __builder3.AddAttribute(127, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
#line 87 "MyDashboard.rzc"
                                                                                 HandleAddDashboard

#line default
#line hidden
#nullable disable
                    ));
                    __builder3.AddAttribute(128, "ThemeColor", "primary");
                    __builder3.AddAttribute(129, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.AddContent(130, 
#nullable restore
#line 88 "MyDashboard.rzc"
                     _loc["SAVE"]

#line default
#line hidden
#nullable disable
                        );
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                // Keeps the form so HandleAddDashboard can validate its EditContext when it is
                // reached from the Save button's click rather than from a submit.
                __builder2.AddComponentReferenceCapture(131, (__value) => {
#nullable restore
#line 69 "MyDashboard.rzc"
                _formRef = (Telerik.Blazor.Components.TelerikForm)__value;

#line default
#line hidden
#nullable disable
                }
                );
                __builder2.CloseComponent();
            }
            ));
            // Left empty, because the form's own FormButtons already carry Cancel and Save.
            __builder.AddAttribute(132, "DialogButtons", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            }
            ));
            __builder.CloseComponent();
            __builder.AddContent(133, "\n\n    ");
            // Add-report dialog, opened by the toolbar button and closed by Cancel or by
            // HandleAddReportToDashboard.
            __builder.OpenComponent<Telerik.Blazor.Components.TelerikDialog>(134);
            __builder.AddComponentParameter(135, "Visible", ViewAddNewReportDashboard);
            __builder.AddComponentParameter(136, "ShowCloseButton", false);
            __builder.AddComponentParameter(137, "Width", "400px");
            __builder.AddComponentParameter(138, "Height", "fit-content");
            __builder.AddAttribute(139, "DialogTitle", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(140, 
#nullable restore
#line 97 "MyDashboard.rzc"
               _loc["ADD_NEW_REPORT_TO_DASHBOARD"]

#line default
#line hidden
#nullable disable
                );
            }
            ));
            __builder.AddAttribute(141, "DialogContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(142, "label");
                __builder2.AddAttribute(143, "for", "ReportsId");
                __builder2.AddAttribute(144, "class", "k-label k-form-label");
                __builder2.AddContent(145, 
#nullable restore
#line 99 "MyDashboard.rzc"
                                              $"{_loc["REPORTS_AVAILABLE"]}*:"

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.AddContent(146, "\n            ");
#nullable restore
#line 101 "MyDashboard.rzc"
             // Offers reportsData by ReportTitle with Id as the value and writes the pick into
             // _reportToAddId. That int starts at 0, which HandleAddReportToDashboard reads as
             // nothing chosen.
             __Blazor.WelreVio.Sis.WebApp.SPA.Pages.MyDashboard.TypeInference.CreateTelerikComboBox_3<ReportDefinitionModel, System.Int32>(__builder2, 147, 148, "ReportsId", 149, reportsData, 150, "Id", 151, "ReportTitle", 152, _reportToAddId, 153, EventCallback.Factory.Create<System.Int32>(this, EventCallback.Factory.CreateInferred(this, __value => _reportToAddId = __value, _reportToAddId)), 154, () => _reportToAddId);

#line default
#line hidden
#nullable disable
            }
            ));
            __builder.AddAttribute(155, "DialogButtons", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<Telerik.Blazor.Components.TelerikButton>(156);
                __builder2.AddAttribute(157, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => {
                        ViewAddNewReportDashboard = false;
                    }
                ));
                __builder2.AddAttribute(158, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(159, 
#nullable restore
#line 104 "MyDashboard.rzc"
                        _loc["CANCEL"]

#line default
#line hidden
#nullable disable
                    );
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddContent(160, "\n            ");
                __builder2.OpenComponent<Telerik.Blazor.Components.TelerikButton>(161);
                __builder2.AddAttribute(162, "ThemeColor", "primary");
                // Adds the chosen report as a tile and saves the layout. The handler keeps the
                // dialog open when nothing is selected.
                __builder2.AddAttribute(163, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
#line 105 "MyDashboard.rzc"
                                            HandleAddReportToDashboard

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddAttribute(164, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(165, 
#nullable restore
#line 105 "MyDashboard.rzc"
                                                                                             _loc["ADD_REPORT"]

#line default
#line hidden
#nullable disable
                    );
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
#nullable restore
#line 108 "MyDashboard.rzc"
 // First-visit panel, shown only when no dashboard is selected and _myDashboards is empty. It
 // explains the three dashboard types.
 if (_dashboardSelectedToView == null && _myDashboards.Count() == 0)
    {

#line default
#line hidden
#nullable disable
                __builder.OpenElement(166, "div");
                __builder.AddAttribute(167, "style", "background-color: #d4edda; padding: 10px; border-radius: 5px; margin-bottom:10px;");
                __builder.OpenElement(168, "strong");
                __builder.AddAttribute(169, "style", "color: #155724;");
                __builder.AddContent(170, 
#nullable restore
#line 112 "MyDashboard.rzc"
                   _loc["WELCOME_TO_MY_DASHBOARD_PAGE"]

#line default
#line hidden
#nullable disable
                );
                __builder.CloseElement();
                __builder.AddContent(171, "\n\n            ");
                __builder.OpenElement(172, "p");
                __builder.AddContent(173, 
#nullable restore
#line 114 "MyDashboard.rzc"
               _loc["THIS_PAGE_IS_WHERE_YOU_WILL_ABLE_TO_CREATE_AND_CUSTOMIZE_DASHBOARDS_TO_YOUR_LIKING"]

#line default
#line hidden
#nullable disable
                );
                __builder.AddContent(174, ".");
                __builder.CloseElement();
                __builder.AddContent(175, "\n\n            ");
                __builder.OpenElement(176, "p");
                __builder.AddContent(177, 
#nullable restore
#line 116 "MyDashboard.rzc"
               _loc["THERE_ARE_TYPES_OF_DASHBOARDS_YOU_CAN_CREATE"]

#line default
#line hidden
#nullable disable
                );
                __builder.AddContent(178, ":");
                __builder.CloseElement();
                __builder.AddContent(179, "\n\n            ");
                __builder.OpenElement(180, "ul");
                __builder.OpenElement(181, "li");
                __builder.OpenElement(182, "strong");
                __builder.AddContent(183, 
#nullable restore
#line 119 "MyDashboard.rzc"
                       _loc["LEAD_DASHBOARD"]

#line default
#line hidden
#nullable disable
                );
                __builder.AddContent(184, ":");
                __builder.CloseElement();
                __builder.AddContent(185, 
#nullable restore
#line 119 "MyDashboard.rzc"
                                               _loc["INCLUDES_X_REPORTS_WHICH_YOU_CAN_PICK_AND_CHOOSE_FROM"]

#line default
#line hidden
#nullable disable
                );
                __builder.CloseElement();
                __builder.AddContent(186, "\n                ");
                __builder.OpenElement(187, "li");
                __builder.OpenElement(188, "strong");
                __builder.AddContent(189, 
#nullable restore
#line 120 "MyDashboard.rzc"
                       _loc["STUDENT_DASHBOARD"]

#line default
#line hidden
#nullable disable
                );
                __builder.AddContent(190, ":");
                __builder.CloseElement();
                __builder.AddContent(191, 
#nullable restore
#line 120 "MyDashboard.rzc"
                                                 _loc["INCLUDES_X_REPORTS_WHICH_YOU_CAN_PICK_AND_CHOOSE_FROM"]

#line default
#line hidden
#nullable disable
                );
                __builder.CloseElement();
                __builder.AddContent(192, "\n                ");
                __builder.OpenElement(193, "li");
                __builder.OpenElement(194, "strong");
                __builder.AddContent(195, 
#nullable restore
#line 121 "MyDashboard.rzc"
                       _loc["OTHER_DASHBOARD"]

#line default
#line hidden
#nullable disable
                );
                __builder.AddContent(196, ":");
                __builder.CloseElement();
                __builder.AddContent(197, 
#nullable restore
#line 121 "MyDashboard.rzc"
                                               _loc["COMPLETLY_CUSTOMIZABLE_DASHBOARD"]

#line default
#line hidden
#nullable disable
                );
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddContent(198, "\n\n            ");
                __builder.OpenElement(199, "p");
                __builder.AddContent(200, 
#nullable restore
#line 124 "MyDashboard.rzc"
               _loc["REGARDLESS_ON_THE_TYPE_OF_DASHBOARD_YOU_CHOOSE_TO_CREATE_YOU_CAN_ALWAYS_ADD_YOUR_OWN_CUSTOM_REPORTS"]

#line default
#line hidden
#nullable disable
                );
                __builder.CloseElement();
                __builder.CloseElement();
#nullable restore
#line 125 "MyDashboard.rzc"
    }

#line default
#line hidden
#nullable disable
#nullable restore
#line 127 "MyDashboard.rzc"
     // Shown when dashboards exist but none is selected and no default key was loaded. Picking a
     // dashboard by hand hides it even if no default is ever set.
     if (_dashboardSelectedToView == null && string.IsNullOrEmpty(_dashboardDefaultKey) && _myDashboards.Count() != 0)
    {

#line default
#line hidden
#nullable disable
                __builder.OpenElement(201, "div");
                __builder.AddAttribute(202, "style", "background-color: #d4edda; padding: 10px; border-radius: 5px; margin-bottom:10px;");
                __builder.OpenElement(203, "strong");
                __builder.AddAttribute(204, "style", "color: #155724;");
                __builder.AddContent(205, 
#nullable restore
#line 131 "MyDashboard.rzc"
                   _loc["SELECT_A_DEFAULT_DASHBOARD"]

#line default
#line hidden
#nullable disable
                );
                __builder.CloseElement();
                __builder.AddContent(206, "\n\n            ");
                __builder.OpenElement(207, "p");
                __builder.AddContent(208, 
#nullable restore
#line 133 "MyDashboard.rzc"
               _loc["CURRENTLY_NONE_OF_YOUR_DASHBOARDS_ARE_SET_AS_THE_DEFAULT_ONE"]

#line default
#line hidden
#nullable disable
                );
                __builder.AddContent(209, ".");
                __builder.CloseElement();
                __builder.AddContent(210, "\n\n            ");
                __builder.OpenElement(211, "p");
                __builder.AddContent(212, 
#nullable restore
#line 135 "MyDashboard.rzc"
               _loc["CHOOSE_YOUR_FAVORITE_DASHBOARD_AS_THE_DEFAULT_TO_BE_ON_YOUR_LANDING_PAGE"]

#line default
#line hidden
#nullable disable
                );
                __builder.AddContent(213, "!");
                __builder.CloseElement();
                __builder.CloseElement();
#nullable restore
#line 136 "MyDashboard.rzc"
    }

#line default
#line hidden
#nullable disable
#nullable restore
#line 138 "MyDashboard.rzc"
     // Shown for a selected dashboard that has no tiles, for example a new Other dashboard, which
     // SetOtherDefaultReports leaves empty.
     if (_dashboardSelectedToView != null && reportsSelected.Count() == 0)
    {

#line default
#line hidden
#nullable disable
                __builder.OpenElement(214, "div");
                __builder.AddAttribute(215, "style", "background-color: #d4edda; padding: 10px; border-radius: 5px; margin-bottom:10px;");
                __builder.OpenElement(216, "strong");
                __builder.AddAttribute(217, "style", "color: #155724;");
                __builder.AddContent(218, 
#nullable restore
#line 142 "MyDashboard.rzc"
                   _loc["YOUR_DASHBOARD_HAS_NO_REPORTS"]

#line default
#line hidden
#nullable disable
                );
                __builder.CloseElement();
                __builder.AddContent(219, "\n\n            ");
                __builder.OpenElement(220, "p");
                __builder.AddContent(221, 
#nullable restore
#line 144 "MyDashboard.rzc"
               _loc["CLICK_ON"]

#line default
#line hidden
#nullable disable
                );
                __builder.AddContent(222, " ");
                __builder.AddContent(223, 
#nullable restore
#line 144 "MyDashboard.rzc"
                         _loc["ADD_A_REPORT"]

#line default
#line hidden
#nullable disable
                );
                __builder.AddContent(224, " ");
                __builder.AddContent(225, 
#nullable restore
#line 144 "MyDashboard.rzc"
                                     _loc["TO_START_ADDING_REPORTS_TO_YOUR_DASHBOARD"]

#line default
#line hidden
#nullable disable
                );
                __builder.CloseElement();
                __builder.CloseElement();
#nullable restore
#line 145 "MyDashboard.rzc"
    }

#line default
#line hidden
#nullable disable
                __builder.OpenElement(226, "div");
                __builder.AddAttribute(227, "style", "margin-bottom:50px");
                // Tile grid of four columns; every tile spans two columns, so tiles sit two per
                // row. Reorder and resize are enabled, and both handlers persist the new layout
                // through SaveDashboardLayoutState.
                __builder.OpenComponent<Telerik.Blazor.Components.TelerikTileLayout>(228);
                __builder.AddAttribute(229, "Columns", 
#nullable restore
#line 149 "MyDashboard.rzc"
                 4

#line default
#line hidden
#nullable disable
                );
                __builder.AddAttribute(230, "ColumnWidth", "100%");
                __builder.AddAttribute(231, "ColumnSpacing", "30px");
                __builder.AddAttribute(232, "RowSpacing", "25px");
                __builder.AddAttribute(233, "RowHeight", "160px");
                __builder.AddAttribute(234, "Resizable", 
#nullable restore
#line 154 "MyDashboard.rzc"
                true

#line default
#line hidden
#nullable disable
                );
                __builder.AddAttribute(235, "Reorderable", 
#nullable restore
#line 155 "MyDashboard.rzc"
                  true

#line default
#line hidden
#nullable disable
                );
                __builder.AddAttribute(236, "OnReorder", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Telerik.Blazor.Components.TileLayoutReorderEventArgs>(this, 
#nullable restore
#line 156 "MyDashboard.rzc"
                                   HandleTileReorder

#line default
#line hidden
#nullable disable
                ));
                __builder.AddAttribute(237, "OnResize", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Telerik.Blazor.Components.TileLayoutResizeEventArgs>(this, 
#nullable restore
#line 157 "MyDashboard.rzc"
                                   HandleTileResize

#line default
#line hidden
#nullable disable
                ));
                __builder.AddAttribute(238, "Width", "100%");
                __builder.AddAttribute(239, "TileLayoutItems", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
#nullable restore
#line 159 "MyDashboard.rzc"
                         // One tile per entry of reportsSelected, in list order.
                         // ShowSelectedDashboard builds that list in saved Order, so the first
                         // render already matches the stored layout before SetState runs.
                         foreach (var customReport in reportsSelected)
                        {
                            // Copied into a local so each menu lambda and the reference capture
                            // below keep this tile's own id.
                            var reportId = customReport.Id;

#line default
#line hidden
#nullable disable
                    __builder2.OpenComponent<Telerik.Blazor.Components.TileLayoutItem>(240);
                    __builder2.AddAttribute(241, "ColSpan", 
#nullable restore
#line 162 "MyDashboard.rzc"
                               2

#line default
#line hidden
#nullable disable
                    );
                    __builder2.AddAttribute(242, "RowSpan", 
#nullable restore
#line 163 "MyDashboard.rzc"
                               4

#line default
#line hidden
#nullable disable
                    );
                    // The tile Id is the report Id as text. GetState writes it into the saved item
                    // states, and ShowSelectedDashboard and HandleTileResize read it back; for
                    // example, report 42 becomes tile "42".
                    __builder2.AddAttribute(243, "Id", 
#nullable restore
#line 164 "MyDashboard.rzc"
                             reportId.ToString()

#line default
#line hidden
#nullable disable
                    );
                    __builder2.AddAttribute(244, "HeaderTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.OpenElement(245, "span");
                        __builder3.AddAttribute(246, "class", "h5");
                        __builder3.OpenElement(247, "span");
                        __builder3.AddContent(248, 
#nullable restore
#line 167 "MyDashboard.rzc"
                                     customReport.ReportTitle

#line default
#line hidden
#nullable disable
                        );
                        __builder3.CloseElement();
                        __builder3.CloseElement();
                        __builder3.AddContent(249, "\n                            ");
                        __builder3.OpenElement(250, "span");
                        __builder3.AddAttribute(251, "style", "float: right;");
                        __builder3.OpenComponent<Telerik.Blazor.Components.TelerikDropDownButton>(252);
                        __builder3.AddAttribute(253, "ThemeColor", "light");
                        __builder3.AddAttribute(254, "Icon", 
#nullable restore
#line 169 "MyDashboard.rzc"
                                                     FontIcon.Gear

#line default
#line hidden
#nullable disable
                        );
                        __builder3.AddAttribute(255, "Title", 
#nullable restore
#line 169 "MyDashboard.rzc"
                                                                                _loc["REPORTS_MENU"]

#line default
#line hidden
#nullable disable
                        );
                        // Gear menu for this tile. Full screen navigates away; print, PDF, CSV and
                        // refresh go to this tile's ReportSelection through _reportSelectionRefs;
                        // remove asks for confirmation first.
                        __builder3.AddAttribute(256, "DropDownButtonItems", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<Telerik.Blazor.Components.DropDownButtonItem>(257);
                            __builder4.AddAttribute(258, "Class", "split-item-format");
                            __builder4.AddAttribute(259, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => {
                                        HandleReportFullScreenClick(reportId);
                                    }
                            ));
                            __builder4.AddAttribute(260, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenElement(261, "span");
                                __builder5.AddMarkupContent(262, "<i style=\"color: gray;\" class=\"fas fa-expand-alt\"></i>  &nbsp;  ");
                                __builder5.AddContent(263, 
#nullable restore
#line 172 "MyDashboard.rzc"
                                                                                                 _loc["FULL_SCREEN"]

#line default
#line hidden
#nullable disable
                                );
                                __builder5.CloseElement();
                            }
                            ));
                            __builder4.CloseComponent();
                            __builder4.AddContent(264, "\n                                        ");
                            __builder4.OpenComponent<Telerik.Blazor.Components.DropDownButtonItem>(265);
                            __builder4.AddAttribute(266, "Class", "split-item-format");
                            __builder4.AddAttribute(267, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => {
                                        HandlePrint(reportId);
                                    }
                            ));
                            __builder4.AddAttribute(268, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenElement(269, "span");
                                __builder5.AddMarkupContent(270, "<i style=\"color: gray;\" class=\"fas fa-print\"></i> &nbsp;  ");
                                __builder5.AddContent(271, 
#nullable restore
#line 174 "MyDashboard.rzc"
                                                                                     _loc["PRINT"]

#line default
#line hidden
#nullable disable
                                );
                                __builder5.CloseElement();
                            }
                            ));
                            __builder4.CloseComponent();
                            __builder4.AddContent(272, "\n                                        ");
                            __builder4.OpenComponent<Telerik.Blazor.Components.DropDownButtonItem>(273);
                            __builder4.AddAttribute(274, "Class", "split-item-format");
                            __builder4.AddAttribute(275, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => {
                                        HandleExport(reportId);
                                    }
                            ));
                            __builder4.AddAttribute(276, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenElement(277, "span");
                                __builder5.AddMarkupContent(278, "<i style=\"color: darkgreen;\" class=\"fas fa-file-pdf\"></i> &nbsp;  ");
                                __builder5.AddContent(279, 
#nullable restore
#line 176 "MyDashboard.rzc"
                                                                                         _loc["EXPORT_TO_PDF"]

#line default
#line hidden
#nullable disable
                                );
                                __builder5.CloseElement();
                            }
                            ));
                            __builder4.CloseComponent();
                            __builder4.AddContent(280, "\n                                        ");
                            __builder4.OpenComponent<Telerik.Blazor.Components.DropDownButtonItem>(281);
                            __builder4.AddAttribute(282, "Class", "split-item-format");
                            __builder4.AddAttribute(283, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => {
                                        HandleExportCsv(reportId);
                                    }
                            ));
                            __builder4.AddAttribute(284, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenElement(285, "span");
                                __builder5.AddMarkupContent(286, "<i style=\"color: darkblue;\" class=\"fas fa-file-csv\"></i> &nbsp;  ");
                                __builder5.AddContent(287, 
#nullable restore
#line 178 "MyDashboard.rzc"
                                                                                          _loc["EXPORT_TO_CSV"]

#line default
#line hidden
#nullable disable
                                );
                                __builder5.CloseElement();
                            }
                            ));
                            __builder4.CloseComponent();
                            __builder4.AddContent(288, "\n                                        ");
                            __builder4.OpenComponent<Telerik.Blazor.Components.DropDownButtonItem>(289);
                            __builder4.AddAttribute(290, "Class", "split-item-format");
                            __builder4.AddAttribute(291, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => {
                                        HandleRefresh(reportId);
                                    }
                            ));
                            __builder4.AddAttribute(292, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenElement(293, "span");
                                __builder5.AddMarkupContent(294, "<i style=\"color: darkblue;\" class=\"fas fa-redo\"></i> &nbsp;  ");
                                __builder5.AddContent(295, 
#nullable restore
#line 180 "MyDashboard.rzc"
                                                                                   _loc["REFRESH"]

#line default
#line hidden
#nullable disable
                                );
                                __builder5.CloseElement();
                            }
                            ));
                            __builder4.CloseComponent();
                            __builder4.AddContent(296, "\n                                        ");
                            __builder4.OpenComponent<Telerik.Blazor.Components.DropDownButtonItem>(297);
                            __builder4.AddAttribute(298, "Icon", 
#nullable restore
#line 181 "MyDashboard.rzc"
                                                             FontIcon.Trash

#line default
#line hidden
#nullable disable
                            );
                            // Returns the task so the event callback awaits the confirmation and
                            // the save before it re-renders.
                            __builder4.AddAttribute(299, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => {
                                        return HandleRemoveReportFromDashboard(reportId);
                                    }
                            ));
                            __builder4.AddAttribute(300, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.AddContent(301, " \u00A0  ");
                                __builder5.AddContent(302, 
#nullable restore
#line 181 "MyDashboard.rzc"
                                                                                                    _loc["REMOVE"]

#line default
#line hidden
#nullable disable
                                );
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        ));
                        __builder3.CloseComponent();
                        __builder3.CloseElement();
                    }
                    ));
                    __builder2.AddAttribute(303, "Content", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        // The report's path is split into module, name and type for
                        // ReportSelection, with ShowParameters false and DashboardMode true.
                        // ReportTitle is passed empty because the tile header already shows
                        // customReport.ReportTitle.
                        __builder3.OpenComponent<WelreVio.Sis.WebApp.SPA.Pages.Students.ReportSelection>(304);
                        __builder3.AddAttribute(305, "ModuleName", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
#nullable restore
#line 186 "MyDashboard.rzc"
                                         GetModuleName(customReport)

#line default
#line hidden
#nullable disable
                        ));
                        __builder3.AddAttribute(306, "ReportName", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
#nullable restore
#line 187 "MyDashboard.rzc"
                                       GetReportName(customReport)

#line default
#line hidden
#nullable disable
                        ));
                        __builder3.AddAttribute(307, "ShowParameters", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
#nullable restore
#line 188 "MyDashboard.rzc"
                                       false

#line default
#line hidden
#nullable disable
                        ));
                        __builder3.AddAttribute(308, "DashboardMode", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
#nullable restore
#line 189 "MyDashboard.rzc"
                                     true

#line default
#line hidden
#nullable disable
                        ));
                        __builder3.AddAttribute(309, "ReportTitle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
#nullable restore
#line 190 "MyDashboard.rzc"
                                     ""

#line default
#line hidden
#nullable disable
                        ));
                        __builder3.AddAttribute(310, "ReportType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
#nullable restore
#line 191 "MyDashboard.rzc"
                                     GetReportTypeName(customReport)

#line default
#line hidden
#nullable disable
                        ));
                        // Registers the rendered ReportSelection under its report id, overwriting
                        // the entry on each render, so the menu handlers and HandleTileResize
                        // reach the live instance.
                        __builder3.AddComponentReferenceCapture(311, (__value) => {
#nullable restore
#line 192 "MyDashboard.rzc"
                                 _reportSelectionRefs[reportId] = (WelreVio.Sis.WebApp.SPA.Pages.Students.ReportSelection)__value;

#line default
#line hidden
#nullable disable
                        }
                        );
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
#nullable restore
#line 193 "MyDashboard.rzc"
                        }
                    

#line default
#line hidden
#nullable disable
                }
                ));
                // Replaces the placeholder made by the field initializer with the rendered layout,
                // which GetState and SetState then act on.
                __builder.AddComponentReferenceCapture(312, (__value) => {
#nullable restore
#line 147 "MyDashboard.rzc"
                  _tileLayoutRef = (Telerik.Blazor.Components.TelerikTileLayout)__value;

#line default
#line hidden
#nullable disable
                }
                );
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();
        }
        #pragma warning restore 1998
#nullable restore
#line 199 "MyDashboard.rzc"
       

    /// <summary>
    /// Supplies ConfirmAsync for the remove-report and delete-dashboard prompts.
    /// </summary>
    [CascadingParameter]
    private DialogFactory Dialogs { get; set; }

    /// <summary>
    /// Receives the success and error messages that the handlers show.
    /// </summary>
    [CascadingParameter]
    public WelreVio.Web.Shared.Framework.NotificationComponent notifier { get; set; }
    /// <summary>
    /// Provides the dashboard type choices, read at the end of RefreshData.
    /// </summary>
    [Inject]
    private WelreVio.Sis.WebApp.Shared.Models.ConstantLists.ISystemConfigurationConstantLists _lists { get; set; }
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    [Inject]
    private NavigationManager navigationManager { get; set; }
    /// <summary>
    /// Name filter passed to GetFilteredPreferenceListAsync; every dashboard and the default marker
    /// are read from the list it returns.
    /// </summary>
    private const string TileLayoutSettingKey = "MyDashboard";
    /// <summary>
    /// Preference name whose value is the Key of the default dashboard. RefreshData tells it apart
    /// from dashboard entries by this name, and HandleChangeDefaultDashboard and
    /// HandleDeleteDashboard set or delete it.
    /// </summary>
    private const string DefaultTileLayoutSettingKey = "MyDashboard:Default";
    [Inject]
    private IReportDefinitionsService _reportDefinitionService { get; set; }
    [Inject]
    private IUserProfileService _userProfileService { get; set; }
    /// <summary>
    /// Starts as an unrendered instance and is replaced by the render's reference capture, so
    /// GetState and SetState only act on the page's layout after the first render.
    /// </summary>
    private TelerikTileLayout _tileLayoutRef = new TelerikTileLayout();
    /// <summary>
    /// Set by reference capture when the create dialog renders. It is null before that, and
    /// HandleAddDashboard treats null as a failed validation.
    /// </summary>
    private TelerikForm _formRef { get; set; }
    /// <summary>
    /// Dashboards parsed from preferences by RefreshData and rebuilt fresh on every call. It feeds
    /// the picker and the empty-state checks.
    /// </summary>
    private List<WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.MyDashboardModel> _myDashboards { get; set; } = new List<WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.MyDashboardModel>();

    private List<WelreVio.Sis.WebApp.Shared.Models.SelectOptionModel> _dashboardTypes { get; set; } = new List<WelreVio.Sis.WebApp.Shared.Models.SelectOptionModel>();

    /// <summary>
    /// Dashboard currently on screen, or null. Its State holds the tile layout JSON, and its Key is
    /// the preference name it is saved under.
    /// </summary>
    private WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.MyDashboardModel _dashboardSelectedToView { get; set; }

    /// <summary>
    /// Model bound to the create form. It is replaced with a new instance after a save or cancel,
    /// so the form opens blank.
    /// </summary>
    private WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.AddMyDashboardModel _dashboardNew { get; set; } = new WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.AddMyDashboardModel();

    /// <summary>
    /// Picker value, set alongside _dashboardSelectedToView to its Key; empty or null when nothing
    /// is selected.
    /// </summary>
    private string _dashboardSelectedToViewKey { get; set; } = string.Empty;

    /// <summary>
    /// Key of the default dashboard from preferences; empty when no default is stored.
    /// </summary>
    private string _dashboardDefaultKey { get; set; } = string.Empty;

    /// <summary>
    /// Collects exception text from the catch blocks below.
    /// </summary>
    private List<string> errorslist { get; set; } = new List<string>();

    /// <summary>
    /// Report catalogue narrowed by RefreshData to standard reports and those flagged
    /// AddToHomePage. Tiles, the add-report list and the default report sets all draw from it.
    /// </summary>
    private ReportDefinitionModel[] reportsData { get; set; } = new ReportDefinitionModel[] { };
    /// <summary>
    /// Reports shown as tiles, in display order; each tile's Id is the report's Id.
    /// </summary>
    private List<ReportDefinitionModel> reportsSelected { get; set; } = new List<ReportDefinitionModel>();
    /// <summary>
    /// Report picked in the add-report dialog; 0 means none.
    /// </summary>
    private int _reportToAddId { get; set; }
    private bool ViewAddNewReportDashboard { get; set; }

    private bool ViewAddNewDashboard { get; set; }

    /// <summary>
    /// ReportSelection instances keyed by report id, filled by reference capture during render.
    /// </summary>
    private Dictionary<int, WelreVio.Sis.WebApp.SPA.Pages.Students.ReportSelection> _reportSelectionRefs { get; set; } = new Dictionary<int, WelreVio.Sis.WebApp.SPA.Pages.Students.ReportSelection>();

    protected override async Task OnInitializedAsync()
    {
        // Loads data and switches to the default dashboard before the first render. _tileLayoutRef
        // is still the placeholder here, so the layout state is applied again in
        // OnAfterRenderAsync.
        await RefreshData(true);
    }
    private bool IsRendered { get; set; }
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // After the first render the layout reference is live, so loading again lets SetState in
        // ShowSelectedDashboard reach the rendered tiles.
        if (firstRender)
        {
            await RefreshData(true);
            IsRendered = true;
            // OnAfterRenderAsync does not trigger a render by itself, so this call is what swaps
            // the loader for the content.
            StateHasChanged();
        }
    }
    /// <summary>
    /// Reloads profile, report catalogue and dashboards. With resetToDefaultDashboard it also
    /// switches to the default dashboard and rebuilds its tiles. Without it the current selection
    /// is kept but reportsSelected is emptied, so callers follow with ShowSelectedDashboard. Any
    /// exception is written to the console, stored in errorslist and shown as an error message
    /// instead of being thrown.
    /// </summary>
    private async Task RefreshData(bool resetToDefaultDashboard = false)
    {
        try
        {
            await _userProfileService.GetProfileAsync();
            reportsData = await _reportDefinitionService.GetCustomReportsAsync();
            // Keeps only reports that are standard or flagged AddToHomePage. For example, a custom
            // report with AddToHomePage false is dropped and cannot appear as a tile or in the
            // picker.
            reportsData = reportsData.Where(x => (x.IsStandard || x.AddToHomePage)).ToArray();

            var list = await _userProfileService.GetFilteredPreferenceListAsync(TileLayoutSettingKey);
            // Fields are reset before the loop so a deleted dashboard or default does not linger
            // from the previous load.
            _myDashboards = new List<WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.MyDashboardModel>();
            _dashboardDefaultKey = string.Empty;
            reportsSelected = new List<ReportDefinitionModel>();
            IsDefaultDashboardShowingCurrently = false;

            foreach (var item in list)
            {
                // Uses Contains, not equality: any preference whose name includes the default
                // marker supplies the default key. Every other entry is parsed as a JSON
                // MyDashboardModel, and one that fails to parse aborts the whole load through the
                // catch.
                if (item.Name.Contains(DefaultTileLayoutSettingKey))
                {
                    _dashboardDefaultKey = item.Value;
                }
                else
                {
                    WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.MyDashboardModel itemConverted = JsonSerializer.Deserialize<WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.MyDashboardModel>(item.Value);
                    _myDashboards.Add(itemConverted);
                }
            }
            if (resetToDefaultDashboard)
            {
                // With no stored default, the current selection is left alone. If the stored key
                // matches no dashboard, the selection becomes null and ShowSelectedDashboard draws
                // no tiles.
                if (!string.IsNullOrEmpty(_dashboardDefaultKey))
                {
                    _dashboardSelectedToView = _myDashboards.FirstOrDefault(x => x.Key == _dashboardDefaultKey);
                    _dashboardSelectedToViewKey = _dashboardSelectedToView?.Key;
                    ShowSelectedDashboard();
                }
            }
            // With no selection the right side is null, which does not equal an empty or set key,
            // so the checkbox stays false.
            if (_dashboardDefaultKey == _dashboardSelectedToView?.Key)
            {
                IsDefaultDashboardShowingCurrently = true;
            }
            _dashboardTypes = _lists.GetDashBoardTypes();
            StateHasChanged();
        }
        catch (Exception ex)
        {
            Console.WriteLine("Failed to Refresh Dashboard Data. Message " + ex.Message);
            errorslist.Add(ex.Message);
            notifier.ShowError(_loc["FAILED_TO_REFRESH_DASHBOARD_DATA"]);
        }
    }

    /// <summary>
    /// Any reorder persists the layout. The event args are not needed because the whole state is
    /// read back from the layout itself.
    /// </summary>
    private async Task HandleTileReorder()
    {
        await SaveDashboardLayoutState();
    }

    /// <summary>
    /// Saves first, then refreshes the resized tile's report. The tile Id text is the report id, so
    /// "42" maps to _reportSelectionRefs[42]; a non-numeric Id would throw in Convert.ToInt32.
    /// </summary>
    private async Task HandleTileResize(TileLayoutResizeEventArgs args)
    {
        await SaveDashboardLayoutState();
        _reportSelectionRefs[Convert.ToInt32(args.Id)].Refresh();
    }

    /// <summary>
    /// Reads order and sizes from the live tile layout and stores them as JSON in the selected
    /// dashboard's State. It then writes the whole dashboard as JSON under its Key, so State ends
    /// up as a JSON string nested inside the stored JSON. It needs a selected dashboard and
    /// rendered tiles. Errors are logged and rethrown so the caller decides how to report them.
    /// </summary>
    private async Task SaveDashboardLayoutState()
    {
        try
        {
            TileLayoutState state = _tileLayoutRef.GetState();
            _dashboardSelectedToView.State = JsonSerializer.Serialize(state);
            await _userProfileService.SetPreferenceAsync(_dashboardSelectedToView.Key, JsonSerializer.Serialize(_dashboardSelectedToView));
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
            errorslist.Add(ex.ToString());
            throw;
        }
    }

    /// <summary>
    /// Asks first and does nothing on no. On yes it filters the report out and renders, then waits
    /// one second to give the render time to drop the tile before saving, so the stored state no
    /// longer lists it.
    /// </summary>
    private async Task HandleRemoveReportFromDashboard(int id)
    {
        bool result = await Dialogs.ConfirmAsync(_loc["ARE_YOU_SURE"]);

        if (!result)
        {
            return;
        }

        reportsSelected = reportsSelected.Where(x => x.Id != id).ToList();
        StateHasChanged();
        // The layout's state is read from rendered tiles, hence the pause between the render
        // request and the save.
        await Task.Delay(TimeSpan.FromSeconds(1));
        await SaveDashboardLayoutState();
        notifier.ShowSuccess(_loc["REPORT_REMOVED_FROM_DASHBOARD"]);
    }
    /// <summary>
    /// Id 0 is the unselected combo box value, so it stops with an error and leaves the dialog
    /// open. Otherwise the dialog closes, the report is appended as the last tile and, after half a
    /// second for it to render, the layout is saved. An id missing from reportsData returns without
    /// saving or a message.
    /// </summary>
    private async Task HandleAddReportToDashboard()
    {
        if (_reportToAddId == 0)
        {
            notifier.ShowError(_loc["SELECT_ONE_REPORT"]);
            return;
        }
        ViewAddNewReportDashboard = false;
        StateHasChanged();

        var report = reportsData.FirstOrDefault(x => x.Id == _reportToAddId);
        if (report == null) { return; }
        reportsSelected.Add(report);
        StateHasChanged();
        await Task.Delay(TimeSpan.FromSeconds(0.5));
        await SaveDashboardLayoutState();
        notifier.ShowSuccess(_loc["REPORT_ADDED_TO_DASHBOARD"]);
    }
    /// <summary>
    /// Rebuilds reportsSelected from the selected dashboard's saved State and applies that state to
    /// the tile layout. The JSON is read twice: as TileLayoutStateWithId for the tile ids sorted by
    /// Order, then as TileLayoutState for SetState. Ids that match no report in reportsData are
    /// skipped. Failures such as a null or malformed State go only to errorslist, with no message
    /// to the user.
    /// </summary>
    private void ShowSelectedDashboard()
    {
        try
        {
            if (_dashboardSelectedToView != null)
            {
                reportsSelected = new List<ReportDefinitionModel>();

                var itemStateWithId = JsonSerializer.Deserialize<WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.TileLayoutStateWithId>(_dashboardSelectedToView.State);
                if (itemStateWithId != null)
                {
                    // Sorting by Order makes reportsSelected follow the saved visual order. For
                    // example, items {Id "7", Order 1} and {Id "3", Order 0} give tile 3 first,
                    // then tile 7.
                    itemStateWithId.ItemStates = itemStateWithId.ItemStates.OrderBy(x => x.Order).ToArray();

                    List<string> ids = itemStateWithId.ItemStates.Select(x => x.Id).Where(x => !string.IsNullOrEmpty(x)).ToList();

                    // No ids means an empty dashboard: the cleared list stays, and both SetState
                    // and the final render request are skipped.
                    if (ids == null || ids.Count() == 0)
                    {
                        return;
                    }

                    foreach (var id in ids)
                    {
                        // Compares as text, matching the tile Id written from reportId.ToString().
                        var report = reportsData.FirstOrDefault(x => id == x.Id.ToString());

                        if (report != null)
                        {
                            reportsSelected.Add(report);
                        }
                    }
                    // Queues the new tiles before the saved sizes and order are handed to the
                    // layout.
                    StateHasChanged();
                    TileLayoutState state = JsonSerializer.Deserialize<TileLayoutState>(_dashboardSelectedToView.State);
                    _tileLayoutRef.SetState(state);
                }
            }
            StateHasChanged();
        }
        catch (Exception ex)
        {
            errorslist.Add(ex.ToString());
            StateHasChanged();
        }
    }
    /// <summary>
    /// Selects by key from the current list, then reloads without resetting to the default.
    /// RefreshData empties reportsSelected, so ShowSelectedDashboard must run after it to restore
    /// the tiles. Setting the selection first lets RefreshData compute
    /// IsDefaultDashboardShowingCurrently for the new choice. A key that matches nothing leaves no
    /// selection.
    /// </summary>
    private async Task HandleDashboardChanged(string key)
    {
        _dashboardSelectedToViewKey = key;
        _dashboardSelectedToView = _myDashboards.FirstOrDefault(x => x.Key == key);
        StateHasChanged();
        await RefreshData();
        ShowSelectedDashboard();
    }

    /// <summary>
    /// Creates a dashboard from the form, in a fixed order. It validates, hides the dialog, shows
    /// the loader, makes the new model the selection and loads the default tiles for its type. It
    /// then saves the layout under the model's Key, optionally marks it default, and reloads and
    /// redraws. SaveDashboardLayoutState reads rendered tiles, so the default sets must render
    /// first, and HandleChangeDefaultDashboard needs the selection already set. Errors, including
    /// those rethrown by the save, end in an error message.
    /// </summary>
    public async Task HandleAddDashboard()
    {
        try
        {
            // A missing form reference gives null, which counts as invalid just like a failed
            // check.
            var result = _formRef?.EditContext.Validate();
            if (result == null || !result.Value)
            {
                notifier.ShowError(_loc["FILL_OUT_ALL_FIELDS"]);
                return;
            }
            ViewAddNewDashboard = false;
            IsRendered = false;
            StateHasChanged();
            // The enum is switched on as an int; values other than Lead, Student and Other skip
            // the default-report step.
            int dashboardType = (int)_dashboardNew.DashboardType;
            _dashboardSelectedToView = _dashboardNew;
            _dashboardSelectedToViewKey = _dashboardNew.Key;
            switch (dashboardType)
            {
                case (int)WelreVio.Sis.WebApp.Shared.Models.ConstantLists.SystemConfigurationConstantListsValues.DashboardTypesEnum.Lead:
                    await SetLeadDefaultReports();
                    break;
                case (int)WelreVio.Sis.WebApp.Shared.Models.ConstantLists.SystemConfigurationConstantListsValues.DashboardTypesEnum.Student:
                    await SetStudentDefaultReports();
                    break;
                case (int)WelreVio.Sis.WebApp.Shared.Models.ConstantLists.SystemConfigurationConstantListsValues.DashboardTypesEnum.Other:
                    await SetOtherDefaultReports();
                    break;
            }
            // Persists the tiles just rendered into the new model's State and stores it under its
            // Key, which adds it to the list on the next reload.
            await SaveDashboardLayoutState();
            if (_dashboardNew.IsDefaultDashboard)
            {
                // Runs only after the save, so the default marker points at a dashboard that
                // already exists in preferences.
                await HandleChangeDefaultDashboard(true);
            }
            // New blank model so the dialog next opens empty; the previous instance stays as the
            // current selection.
            _dashboardNew = new WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.AddMyDashboardModel();
            // The reload picks up the saved dashboard, and ShowSelectedDashboard then rebuilds the
            // tiles from the State just written.
            await RefreshData();
            ShowSelectedDashboard();
            IsRendered = true;
            StateHasChanged();
            notifier.ShowSuccess(_loc["DASHBOARD_ADDED"]);
        }
        catch (Exception ex)
        {
            Console.WriteLine("Failed to add a dashboard. Message " + ex.Message);
            errorslist.Add(ex.Message);
            notifier.ShowError(_loc["FAILED_TO_ADD_THE_DASHBOARD"]);
        }
    }
    /// <summary>
    /// Discards edits by swapping in a new model, then closes the dialog.
    /// </summary>
    public void HandleCancelAddDashboard()
    {
        _dashboardNew = new WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.AddMyDashboardModel();
        ViewAddNewDashboard = false;
        StateHasChanged();
    }

    /// <summary>
    /// After confirmation, first deletes the default marker when it points at this dashboard, so no
    /// default key names a deleted entry. It then deletes the dashboard's own preference, clears
    /// the selection and reloads without reset. The page shows no dashboard until one is picked.
    /// </summary>
    public async Task HandleDeleteDashboard()
    {
        bool result = await Dialogs.ConfirmAsync(_loc["ARE_YOU_SURE_YOU_WANT_TO_DELETE_THIS_DASHBOARD"]);

        if (!result)
        {
            return;
        }

        if (_dashboardSelectedToView.Key == _dashboardDefaultKey)
        {
            await _userProfileService.DeletePreferenceByNameAsync(DefaultTileLayoutSettingKey);
        }

        await _userProfileService.DeletePreferenceByNameAsync(_dashboardSelectedToView.Key);
        _dashboardSelectedToView = null;
        _dashboardSelectedToViewKey = string.Empty;
        await RefreshData();
    }

    public async Task HandleMakeCurrentDashboardDefault()
    {
        if (_dashboardSelectedToView.Key == _dashboardDefaultKey)
        {
            await _userProfileService.DeletePreferenceByNameAsync(DefaultTileLayoutSettingKey);
        }

        await _userProfileService.DeletePreferenceByNameAsync(_dashboardSelectedToView.Key);
        _dashboardSelectedToView = null;
        _dashboardSelectedToViewKey = string.Empty;
        await RefreshData();
    }

    /// <summary>
    /// True when the shown dashboard is the stored default. RefreshData recomputes it and
    /// HandleChangeDefaultDashboard sets it.
    /// </summary>
    bool IsDefaultDashboardShowingCurrently { get; set; }
    /// <summary>
    /// True stores the current dashboard's Key under the default preference name and so needs a
    /// selection. False deletes that preference whatever dashboard it named. Both paths then update
    /// the checkbox state and show a success message.
    /// </summary>
    public async Task HandleChangeDefaultDashboard(bool value)
    {
        if (value)
        {
            await _userProfileService.SetPreferenceAsync(DefaultTileLayoutSettingKey, _dashboardSelectedToView.Key);
        }
        else
        {
            await _userProfileService.DeletePreferenceByNameAsync(DefaultTileLayoutSettingKey);
        }
        this.IsDefaultDashboardShowingCurrently = value;
        notifier.ShowSuccess(_loc["DEFAULT_DASHBOARD_CHANGED"]);
        StateHasChanged();
    }

    /// <summary>
    /// Opens the report on its own page. For example, path "custom/students/enrollment" titled
    /// "Active Students" gives /studentreports/reportselection/students/enrollment/Active+Students:
    /// the custom/ prefix is removed and the title is URL-encoded. Ids not in reportsData do
    /// nothing.
    /// </summary>
    private void HandleReportFullScreenClick(int reportId)
    {
        var report = reportsData.FirstOrDefault(w => w.Id == reportId);
        if (report == null)
        {
            return;
        }
        var fullScreenPath = "/studentreports/reportselection/" + report.ReportPath.Replace("custom/", "") + "/" + HttpUtility.UrlEncode(report.ReportTitle);
        navigationManager.NavigateTo(fullScreenPath, false, false);
    }
    /// <summary>
    /// ReportPath is read as type/module/name, so "custom/students/enrollment" gives type "custom",
    /// module "students" and name "enrollment". A path with fewer segments throws
    /// IndexOutOfRangeException when the tile renders.
    /// </summary>
    private string GetReportTypeName(ReportDefinitionModel item)
    {
        return item.ReportPath.Split("/")[0];
    }
    /// <summary>
    /// Second path segment, passed to ReportSelection as ModuleName.
    /// </summary>
    private string GetModuleName(ReportDefinitionModel item)
    {
        return item.ReportPath.Split("/")[1];
    }
    /// <summary>
    /// Third path segment, passed to ReportSelection as ReportName.
    /// </summary>
    private string GetReportName(ReportDefinitionModel item)
    {
        return item.ReportPath.Split("/")[2];
    }
    /// <summary>
    /// Clears the tiles and lets that render. It then fills them with every catalogue report whose
    /// path contains mydashboardsdefaults/leads and waits again, so the layout holds exactly those
    /// tiles when HandleAddDashboard saves it. Tile order follows reportsData.
    /// </summary>
    public async Task SetLeadDefaultReports()
    {
        reportsSelected = new List<ReportDefinitionModel>();
        StateHasChanged();
        await Task.Delay(TimeSpan.FromSeconds(0.5));
        reportsSelected = reportsData.Where(x => x.ReportPath.Contains("mydashboardsdefaults/leads")).ToList();
        StateHasChanged();
        await Task.Delay(TimeSpan.FromSeconds(0.5));
    }
    /// <summary>
    /// Same steps as SetLeadDefaultReports, but matching paths that contain
    /// mydashboardsdefaults/students.
    /// </summary>
    public async Task SetStudentDefaultReports()
    {
        reportsSelected = new List<ReportDefinitionModel>();
        StateHasChanged();
        await Task.Delay(TimeSpan.FromSeconds(0.5));
        reportsSelected = reportsData.Where(x => x.ReportPath.Contains("mydashboardsdefaults/students")).ToList();
        StateHasChanged();
        await Task.Delay(TimeSpan.FromSeconds(0.5));
    }
    /// <summary>
    /// Only clears and waits, so an Other dashboard starts with no tiles.
    /// </summary>
    public async Task SetOtherDefaultReports()
    {
        reportsSelected = new List<ReportDefinitionModel>();
        StateHasChanged();
        await Task.Delay(TimeSpan.FromSeconds(0.5));
    }
    /// <summary>
    /// Each menu action calls the ReportSelection registered for the id; an id with no registered
    /// instance throws KeyNotFoundException.
    /// </summary>
    private void HandlePrint(int id)
    {
        _reportSelectionRefs[id].Print();
    }
    private void HandleExport(int id)
    {
        _reportSelectionRefs[id].ExportPdf();
    }
    private void HandleExportCsv(int id)
    {
        _reportSelectionRefs[id].ExportCsv();
    }
    private void HandleRefresh(int id)
    {
        _reportSelectionRefs[id].Refresh();
    }

#line default
#line hidden
#nullable disable
    }
}
namespace __Blazor.WelreVio.Sis.WebApp.SPA.Pages.MyDashboard
{
    #line hidden
    /// <summary>
    /// Helpers that open a TelerikComboBox with explicit item and value types and set its
    /// attributes, each with its own sequence number; the page calls one per combo box.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// Used by the dashboard picker, with TValue string for the dashboard Key. It also sets
        /// Width and AllowCustom.
        /// </summary>
        public static void CreateTelerikComboBox_0<TItem, TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::System.Object __arg1, int __seq2, global::System.Object __arg2, int __seq3, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg3, int __seq4, global::System.String __arg4, int __seq5, global::System.String __arg5, int __seq6, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg6, int __seq7, global::System.Boolean __arg7)
        {
        __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikComboBox<TItem, TValue>>(seq);
        __builder.AddAttribute(__seq0, "Width", __arg0);
        __builder.AddAttribute(__seq1, "Data", __arg1);
        __builder.AddAttribute(__seq2, "Value", __arg2);
        __builder.AddAttribute(__seq3, "ValueExpression", __arg3);
        __builder.AddAttribute(__seq4, "TextField", __arg4);
        __builder.AddAttribute(__seq5, "ValueField", __arg5);
        __builder.AddAttribute(__seq6, "ValueChanged", __arg6);
        __builder.AddAttribute(__seq7, "AllowCustom", __arg7);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Used in the create form, with TValue the dashboard type enum. The Id argument matches
        /// the label's for attribute.
        /// </summary>
        public static void CreateTelerikComboBox_2<TItem, TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Object __arg0, int __seq1, global::System.String __arg1, int __seq2, global::System.String __arg2, int __seq3, global::System.String __arg3, int __seq4, global::System.Object __arg4, int __seq5, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg5, int __seq6, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg6)
        {
        __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikComboBox<TItem, TValue>>(seq);
        __builder.AddAttribute(__seq0, "Data", __arg0);
        __builder.AddAttribute(__seq1, "ValueField", __arg1);
        __builder.AddAttribute(__seq2, "TextField", __arg2);
        __builder.AddAttribute(__seq3, "Id", __arg3);
        __builder.AddAttribute(__seq4, "Value", __arg4);
        __builder.AddAttribute(__seq5, "ValueChanged", __arg5);
        __builder.AddAttribute(__seq6, "ValueExpression", __arg6);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Used in the add-report dialog. ValueChanged and ValueExpression are fixed to int,
        /// matching _reportToAddId.
        /// </summary>
        public static void CreateTelerikComboBox_3<TItem, TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::System.Object __arg1, int __seq2, global::System.String __arg2, int __seq3, global::System.String __arg3, int __seq4, global::System.Object __arg4, int __seq5, global::Microsoft.AspNetCore.Components.EventCallback<global::System.Int32> __arg5, int __seq6, global::System.Linq.Expressions.Expression<global::System.Func<global::System.Int32>> __arg6)
        {
        __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikComboBox<TItem, TValue>>(seq);
        __builder.AddAttribute(__seq0, "Id", __arg0);
        __builder.AddAttribute(__seq1, "Data", __arg1);
        __builder.AddAttribute(__seq2, "ValueField", __arg2);
        __builder.AddAttribute(__seq3, "TextField", __arg3);
        __builder.AddAttribute(__seq4, "Value", __arg4);
        __builder.AddAttribute(__seq5, "ValueChanged", __arg5);
        __builder.AddAttribute(__seq6, "ValueExpression", __arg6);
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
