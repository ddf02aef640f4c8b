#pragma warning disable 1591
namespace WelreVio.Sis.DocumentManagement.Components.DocumentationRequests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Net.Http.Json;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
    using Microsoft.Extensions.Localization;
    using Microsoft.JSInterop;
    using Telerik.Blazor;
    using Telerik.Blazor.Components;
    using Telerik.DataSource;
    using Telerik.Blazor.Components.Common.Fields;
    using Telerik.Blazor.Components.Upload;
    using Telerik.FontIcons;
    using WelreVio.Sis.WebApp.Shared;
    using WelreVio.Sis.WebApp.Shared.Extensions;
    using WelreVio.Sis.WebApp.Shared.Models;
    using WelreVio.Sis.WebApp.Shared.Models.Academics;
    using WelreVio.Sis.WebApp.Shared.Models.Communication;
    using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
    using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
    using WelreVio.Sis.WebApp.Shared.Models.Setup;
    using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
    using WelreVio.Sis.WebApp.Shared.Services;
    using WelreVio.Sis.WebApp.Shared.Services.Academics;
    using WelreVio.Sis.WebApp.Shared.Services.Communication;
    using WelreVio.Sis.WebApp.Shared.Services.DocumentManagement;
    using WelreVio.Web.Shared;
    using WelreVio.Web.Shared.Academics;
    using WelreVio.Web.Shared.Common;
    using WelreVio.Web.Shared.Communication;
    using WelreVio.Web.Shared.Dialogs;
    using WelreVio.Web.Shared.DocumentManagement.Dialogs;
    using WelreVio.Web.Shared.Framework;
    using IPeopleService = WelreVio.Sis.WebApp.Shared.Services.Communication.IPeopleService;

    [Microsoft.AspNetCore.Components.RouteAttribute("/main/documentrequests")]
    [Microsoft.AspNetCore.Components.RouteAttribute("/main/documentrequests/{id:int}")]
    public class DocumentationRequests : Microsoft.AspNetCore.Components.ComponentBase
    {
        private IBrowserFile _file;
        private Stream _jsImageStream;

        #pragma warning disable 1998
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<Telerik.Blazor.Components.TelerikLoaderContainer>(0);
            __builder.AddComponentParameter(1, "Size", Telerik.Blazor.ThemeConstants.Loader.Size.Medium);
            __builder.AddComponentParameter(2, "Visible", loaderVisible);
            __builder.AddComponentParameter(3, "ThemeColor", "primary");
            __builder.AddComponentParameter(4, "OverlayThemeColor", "dark");
            __builder.AddComponentParameter(5, "LoaderPosition", Telerik.Blazor.Components.LoaderPosition.Start);
            __builder.AddComponentParameter(6, "Text", loaderText);
            __builder.AddComponentParameter(7, "LoaderType", Telerik.Blazor.Components.LoaderType.InfiniteSpinner);
            __builder.CloseComponent();
            __builder.AddMarkupContent(8, "\n\n\n");
            __builder.OpenElement(9, "div");
            __builder.AddAttribute(10, "class", "pt-4 pl-4");
            __builder.OpenComponent<Telerik.Blazor.Components.TelerikCard>(11);
            __builder.AddAttribute(12, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<Telerik.Blazor.Components.CardHeader>(13);
                __builder2.AddAttribute(14, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    if (singleStudentMode)
                    {
                        __builder3.OpenElement(15, "span");
                        __builder3.AddAttribute(16, "class", "h5");
                        __builder3.AddContent(17, _loc["DOCUMENTATION_REQUESTS"]);
                        __builder3.CloseElement();
                    }
                    else
                    {
                        __Blazor.WelreVio.Sis.DocumentManagement.Components.DocumentationRequests.DocumentationRequests.TypeInference.CreateGridSettingsComponent_0(__builder3, 18, 19, "DocumentRequestsListSettings", 20, _loc["DOCUMENTATION_REQUESTS"], 21, documentsGrid, 22, (__value) => {
                            documentsGridSettings = __value;
                        }
                        );
                    }
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(23, "\n        ");
                __builder2.OpenComponent<Telerik.Blazor.Components.CardBody>(24);
                __builder2.AddAttribute(25, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenElement(26, "div");
                    __builder3.OpenElement(27, "div");
                    __builder3.AddAttribute(28, "class", gridClass);
                    __builder3.OpenElement(29, "div");
                    __builder3.AddAttribute(30, "class", "p-2");
                    __builder3.AddAttribute(31, "style", "height: calc(" + (gridSize) + " - 9rem); overflow-y: scroll; scroll-behavior: auto;");
                    __Blazor.WelreVio.Sis.DocumentManagement.Components.DocumentationRequests.DocumentationRequests.TypeInference.CreateTelerikGrid_1(__builder3, 32, 33, _documentationRequests, 34, GridSelectionMode.Single, 35, _pageable, 36, true, 37, "100%", 38, true, 39, true, 40, true, 41, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Telerik.Blazor.Components.GridStateEventArgs<WelreVio.Sis.WebApp.Shared.Models.DocumentManagement.DocumentationRequestModel>>(this, (GridStateEventArgs<DocumentationRequestModel> args) => HandleGridStateInit(args)), 42, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Telerik.Blazor.Components.GridCommandEventArgs>(this, OnGridUpdate), 43, _pageSize, 44, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _pageSize = __value, _pageSize)), 45, (__builder4) => {
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridExcelExport>(46);
                        __builder4.AddComponentParameter(47, "FileName", "studentfirst-requesteddocuments-export");
                        __builder4.AddComponentParameter(48, "AllPages", true);
                        __builder4.CloseComponent();
                    }
                    , 49, (__builder4) => {
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridPagerSettings>(50);
                        __builder4.AddComponentParameter(51, "InputType", Telerik.Blazor.PagerInputType.Input);
                        __builder4.AddComponentParameter(52, "PageSizes", _gridPageSizes);
                        __builder4.CloseComponent();
                    }
                    , 53, (__builder4) => {
                        if (!isReadonly)
                        {
                            __builder4.OpenComponent<Telerik.Blazor.Components.GridCommandButton>(54);
                            __builder4.AddComponentParameter(55, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Telerik.Blazor.Components.GridCommandEventArgs>(this, NewDocumentRequestHandler));
                            __builder4.AddComponentParameter(56, "Icon", (object)(Telerik.FontIcons.FontIcon)FontIcon.PlusOutline);
                            __builder4.AddAttribute(57, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.AddContent(58, _loc["NEW_DOCUMENTATION_REQUEST"]);
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        __builder4.AddMarkupContent(59, "<span class=\"k-toolbar-spacer\"></span>\n                                ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridCommandButton>(60);
                        __builder4.AddComponentParameter(61, "Command", "ExcelExport");
                        __builder4.AddAttribute(62, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddMarkupContent(63, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>");
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(64, "\n                                ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridSearchBox>(65);
                        __builder4.AddComponentParameter(66, "Placeholder", (string)_loc["SEARCH"]);
                        __builder4.AddComponentParameter(67, "DebounceDelay", 200);
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(68, "\n                                ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridCommandButton>(69);
                        __builder4.AddComponentParameter(70, "Title", (string)_loc["REFRESH"]);
                        __builder4.AddComponentParameter(71, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Telerik.Blazor.Components.GridCommandEventArgs>(this, HandleRefreshClick));
                        __builder4.AddAttribute(72, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddMarkupContent(73, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ");
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    , 74, (__builder4) => {
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(75);
                        __builder4.AddComponentParameter(76, "Editable", false);
                        __builder4.AddComponentParameter(77, "Field", "DocumentationRequestDefinitionName");
                        __builder4.AddComponentParameter(78, "Title", (string)_loc["REQUESTED_DOCUMENT"]);
                        __builder4.AddAttribute(79, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder5) => {
                            var item = context as WelreVio.Sis.WebApp.Shared.Models.DocumentManagement.DocumentationRequestModel;
                            __builder5.OpenElement(80, "button");
                            __builder5.AddAttribute(81, "style", "white-space: nowrap;");
                            __builder5.AddAttribute(82, "title", (string)_loc["EDIT_THIS_DOCUMENT_REQUEST"]);
                            __builder5.AddAttribute(83, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => HandleEditRequestClick(item.Id)));
                            __builder5.AddAttribute(84, "class", "btn btn-link");
                            __builder5.AddContent(85, item.DocumentationRequestDefinitionName);
                            __builder5.CloseElement();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(86, "\n                                ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(87);
                        __builder4.AddComponentParameter(88, "Editable", false);
                        __builder4.AddComponentParameter(89, "Field", "PersonName");
                        __builder4.AddComponentParameter(90, "Title", (string)_loc["STUDENT_NAME"]);
                        __builder4.AddAttribute(91, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder5) => {
                            var item = context as WelreVio.Sis.WebApp.Shared.Models.DocumentManagement.DocumentationRequestModel;
                            if (singleStudentMode)
                            {
                                __builder5.OpenElement(92, "span");
                                __builder5.AddContent(93, item.PersonName);
                                __builder5.CloseElement();
                            }
                            else
                            {
                                __builder5.OpenElement(94, "button");
                                __builder5.AddAttribute(95, "title", (string)_loc["SHOW_STUDENT_IN_NEW_TAB"]);
                                __builder5.AddAttribute(96, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => HandleStudentNameClick(item.StudentId)));
                                __builder5.AddAttribute(97, "class", "btn btn-link");
                                __builder5.AddAttribute(98, "style", "white-space: nowrap;");
                                __builder5.AddMarkupContent(99, "<i class=\"fal fa-external-link\"></i>&nbsp;  ");
                                __builder5.AddContent(100, item.PersonName);
                                __builder5.CloseElement();
                            }
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(101, "\n                                ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(102);
                        __builder4.AddComponentParameter(103, "Editable", false);
                        __builder4.AddComponentParameter(104, "Field", "StudentIdentifier");
                        __builder4.AddComponentParameter(105, "Title", (string)_loc["STUDENT_IDENTIFIER"]);
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(106, "\n                                ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(107);
                        __builder4.AddComponentParameter(108, "Editable", false);
                        __builder4.AddComponentParameter(109, "Field", "ProcessedByPersonName");
                        __builder4.AddComponentParameter(110, "Title", (string)_loc["PROCESSED_BY"]);
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(111, "\n                                ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(112);
                        __builder4.AddComponentParameter(113, "Editable", false);
                        __builder4.AddComponentParameter(114, "Field", "DateRequested");
                        __builder4.AddComponentParameter(115, "Title", (string)_loc["DATE_REQUESTED"]);
                        __builder4.AddAttribute(116, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder5) => {
                            var d = context as WelreVio.Sis.WebApp.Shared.Models.DocumentManagement.DocumentationRequestModel;
                            __builder5.OpenElement(117, "span");
                            __builder5.AddContent(118, d.DateRequested.ToLocalDateTimeString());
                            __builder5.CloseElement();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(119, "\n                                ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(120);
                        __builder4.AddComponentParameter(121, "Field", "StatusId");
                        __builder4.AddComponentParameter(122, "Title", (string)_loc["STATUS"]);
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(123, "\n                                ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(124);
                        __builder4.AddComponentParameter(125, "Editable", false);
                        __builder4.AddComponentParameter(126, "Field", "UploadDocument");
                        __builder4.AddComponentParameter(127, "Title", (string)_loc["UPLOAD"]);
                        __builder4.AddAttribute(128, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder5) => {
                            var item = context as WelreVio.Sis.WebApp.Shared.Models.DocumentManagement.DocumentationRequestModel;
                            if (item.IsChargeable
                                && (item.StatusId == DocumentRequestStatusEnum.PendingPayment
                                    || item.StatusId == DocumentRequestStatusEnum.PaymentConfirmed))
                            {
                                __builder5.OpenElement(129, "span");
                                __builder5.AddContent(130, _loc["THIS_DOCUMENT_IS_PENDING_OF_PAYMENT"]);
                                __builder5.CloseElement();
                            }
                            else if (!item.IsDynamic)
                            {
                                if (item.StatusId != DocumentRequestStatusEnum.Ready && item.StatusId != DocumentRequestStatusEnum.Canceled && !item.IsModified)
                                {
                                    __builder5.OpenElement(131, "button");
                                    __builder5.AddAttribute(132, "style", "white-space: nowrap;");
                                    __builder5.AddAttribute(133, "class", "btn-link");
                                    __builder5.AddAttribute(134, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => HandleUploadDocumentClick(item)));
                                    __builder5.AddContent(135, _loc["UPLOAD"]);
                                    __builder5.CloseElement();
                                }
                                else
                                {
                                    __builder5.OpenElement(136, "span");
                                    __builder5.AddContent(137, _loc["NOT_AVAILABLE"]);
                                    __builder5.CloseElement();
                                }
                            }
                            else
                            {
                                __builder5.OpenElement(138, "span");
                                __builder5.AddContent(139, _loc["THIS_DOCUMENT_IS_GENERATED_BY_THE_SYSTEM"]);
                                __builder5.CloseElement();
                            }
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(140, "\n                                ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(141);
                        __builder4.AddComponentParameter(142, "Editable", false);
                        __builder4.AddComponentParameter(143, "Width", "50px");
                        __builder4.AddComponentParameter(144, "TextAlign", (Telerik.Blazor.ColumnTextAlign?)Telerik.Blazor.ColumnTextAlign.Center);
                        __builder4.AddComponentParameter(145, "Field", "RemoveDocument");
                        __builder4.AddAttribute(146, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder5) => {
                            var item = context as WelreVio.Sis.WebApp.Shared.Models.DocumentManagement.DocumentationRequestModel;
                            __builder5.OpenElement(147, "span");
                            __builder5.AddAttribute(148, "title", (string)_loc["DELETE"]);
                            __builder5.AddAttribute(149, "style", "float: right; cursor: pointer;");
                            __builder5.AddAttribute(150, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => HandleRemoveClick(item)));
                            __builder5.AddAttribute(151, "class", "far fa-trash");
                            __builder5.CloseElement();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    , 152, (__value) => {
                        documentsGrid = __value;
                    }
                    );
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(153, "\n\n\n                ");
                    __builder3.OpenElement(154, "div");
                    __builder3.AddAttribute(155, "class", editClass);
                    __builder3.OpenElement(156, "div");
                    __builder3.AddAttribute(157, "class", "p-4");
                    __builder3.OpenElement(158, "div");
                    __builder3.OpenElement(159, "span");
                    __builder3.AddAttribute(160, "class", "h6");
                    __builder3.AddContent(161, _loc["MANAGE_DOCUMENT_REQUEST"]);
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(162, "\n\n                        ");
                    __builder3.OpenElement(163, "div");
                    __builder3.AddAttribute(164, "class", "pt-2");
                    __builder3.OpenComponent<Telerik.Blazor.Components.TelerikForm>(165);
                    __builder3.AddComponentParameter(166, "Width", "100%");
                    __builder3.AddComponentParameter(167, "Model", (object)_model);
                    __builder3.AddComponentParameter(168, "OnValidSubmit", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, OnSaveDocRequestHandler));
                    __builder3.AddAttribute(169, "FormValidation", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<Microsoft.AspNetCore.Components.Forms.DataAnnotationsValidator>(170);
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(171, "\n                                    ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.TelerikValidationSummary>(172);
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.AddAttribute(173, "FormItems", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        if (_showUploadFile)
                        {
                            __builder4.OpenComponent<Telerik.Blazor.Components.FormGroup>(174);
                            __builder4.AddComponentParameter(175, "Columns", 1);
                            __builder4.AddComponentParameter(176, "LabelText", (string)_loc["UPLOAD_FILE"]);
                            __builder4.AddComponentParameter(177, "ColumnSpacing", "20px");
                            __builder4.AddAttribute(178, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<Telerik.Blazor.Components.FormItem>(179);
                                __builder5.AddAttribute(180, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenElement(181, "div");
                                    __builder6.OpenElement(182, "div");
                                    __builder6.AddAttribute(183, "class", "custom-file");
                                    __builder6.OpenComponent<Microsoft.AspNetCore.Components.Forms.InputFile>(184);
                                    __builder6.AddComponentParameter(185, "OnChange", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.InputFileChangeEventArgs>(this, HandleInputFileChange));
                                    __builder6.AddComponentParameter(186, "class", "custom-file-input");
                                    __builder6.SetKey(_inputFileId);
                                    __builder6.AddComponentReferenceCapture(187, (__value) => {
                                        DocumentFileUpload = (Microsoft.AspNetCore.Components.Forms.InputFile)__value;
                                    }
                                    );
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(188, "\n                                                            ");
                                    __builder6.OpenElement(189, "label");
                                    __builder6.AddAttribute(190, "class", "custom-file-label");
                                    __builder6.AddAttribute(191, "for", "inputGroupFile01");
                                    __builder6.AddContent(192, _fileLabel);
                                    __builder6.CloseElement();
                                    __builder6.CloseElement();
                                    __builder6.CloseElement();
                                }
                                ));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(193, "\n                                            ");
                                __builder5.OpenComponent<Telerik.Blazor.Components.FormItem>(194);
                                __builder5.AddAttribute(195, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<Telerik.Blazor.Components.TelerikButton>(196);
                                    __builder6.AddComponentParameter(197, "ButtonType", Telerik.Blazor.ButtonType.Button);
                                    __builder6.AddComponentParameter(198, "ThemeColor", "primary");
                                    __builder6.AddComponentParameter(199, "Icon", (object)(Telerik.FontIcons.FontIcon)FontIcon.Upload);
                                    __builder6.AddComponentParameter(200, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnUploadFileHandler));
                                    __builder6.AddAttribute(201, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.AddContent(202, _loc["SAVE"]);
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(203, "\n                                                        ");
                                    __builder6.OpenComponent<Telerik.Blazor.Components.TelerikButton>(204);
                                    __builder6.AddComponentParameter(205, "ButtonType", Telerik.Blazor.ButtonType.Button);
                                    __builder6.AddComponentParameter(206, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HandleClearUploadClick));
                                    __builder6.AddAttribute(207, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.AddContent(208, _loc["CANCEL"]);
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                }
                                ));
                                __builder5.CloseComponent();
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        if (_showDocumentEdit)
                        {
                            if (StudentHasHold)
                            {
                                __builder4.OpenElement(209, "p");
                                __builder4.AddContent(210, MessageHold);
                                __builder4.CloseElement();
                            }
                            __builder4.OpenComponent<Telerik.Blazor.Components.FormGroup>(211);
                            __builder4.AddComponentParameter(212, "Columns", 1);
                            __builder4.AddComponentParameter(213, "ColumnSpacing", "10px");
                            __builder4.AddComponentParameter(214, "LabelText", (string)_loc["DOCUMENT_OPTIONS"]);
                            __builder4.AddAttribute(215, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<Telerik.Blazor.Components.FormItem>(216);
                                __builder5.AddAttribute(217, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<Telerik.Blazor.Components.TelerikToolBar>(218);
                                    __builder6.AddAttribute(219, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.OpenComponent<Telerik.Blazor.Components.ToolBarButton>(220);
                                        __builder7.AddComponentParameter(221, "Enabled", string.IsNullOrEmpty(_model.StorageIdentifier) && _model.IsDynamic && (_model.StatusId != DocumentRequestStatusEnum.Denied));
                                        __builder7.AddComponentParameter(222, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HandleGenerateDocumentClick));
                                        __builder7.AddAttribute(223, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.AddContent(224, _loc["GENERATE"]);
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(225, "\n                                                        ");
                                        __builder7.OpenComponent<Telerik.Blazor.Components.ToolBarButton>(226);
                                        __builder7.AddComponentParameter(227, "Title", (string)_loc["CLEAR_DOCUMENT_AND_RESET_STATUS_TO_PENDING"]);
                                        __builder7.AddComponentParameter(228, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ClearDocumentHandler));
                                        __builder7.AddAttribute(229, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.AddContent(230, _loc["RESET"]);
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(231, "\n                                                        ");
                                        __builder7.OpenComponent<Telerik.Blazor.Components.ToolBarButton>(232);
                                        __builder7.AddComponentParameter(233, "Enabled", _model.StatusId != DocumentRequestStatusEnum.Denied);
                                        __builder7.AddComponentParameter(234, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HandleReplaceDocumentClick));
                                        __builder7.AddAttribute(235, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.AddContent(236, _loc["UPLOAD_REPLACE"]);
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(237, "\n                                                        ");
                                        __builder7.OpenComponent<Telerik.Blazor.Components.ToolBarButton>(238);
                                        __builder7.AddComponentParameter(239, "Enabled", _model.StatusId != DocumentRequestStatusEnum.Denied);
                                        __builder7.AddComponentParameter(240, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HandleToggleHoldDocumentClick));
                                        __builder7.AddAttribute(241, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.AddContent(242, holdLabel);
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(243, "\n                                                        ");
                                        __builder7.OpenComponent<Telerik.Blazor.Components.ToolBarButton>(244);
                                        __builder7.AddComponentParameter(245, "Enabled", _model.StatusId != DocumentRequestStatusEnum.Denied);
                                        __builder7.AddComponentParameter(246, "Title", (string)_loc["DENY_THIS_DOCUMENT_REQUEST"]);
                                        __builder7.AddComponentParameter(247, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HandleDenyDocumentClick));
                                        __builder7.AddAttribute(248, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.AddContent(249, _loc["DENY"]);
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(250, "\n                                                        ");
                                        __builder7.OpenComponent<Telerik.Blazor.Components.ToolBarButton>(251);
                                        __builder7.AddComponentParameter(252, "Enabled", !string.IsNullOrEmpty(_model.StorageIdentifier) && (_model.StatusId != DocumentRequestStatusEnum.Denied) && (StudentHasHold == false));
                                        __builder7.AddComponentParameter(253, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HandleApproveDocumentClick));
                                        __builder7.AddAttribute(254, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.AddContent(255, _loc["APPROVE"]);
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(256, "\n                                                        ");
                                        __builder7.OpenComponent<Telerik.Blazor.Components.ToolBarButton>(257);
                                        __builder7.AddComponentParameter(258, "Title", (string)_loc["VIEW_AND_EDIT_COMMENTS"]);
                                        __builder7.AddComponentParameter(259, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HandleViewCommentsClick));
                                        __builder7.AddAttribute(260, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.AddContent(261, _loc["COMMENTS"]);
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(262, "\n                                                        ");
                                        __builder7.OpenComponent<Telerik.Blazor.Components.ToolBarSpacer>(263);
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(264, "\n                                                        ");
                                        __builder7.OpenComponent<Telerik.Blazor.Components.ToolBarButton>(265);
                                        __builder7.AddComponentParameter(266, "Title", (string)_loc["CLOSE"]);
                                        __builder7.AddComponentParameter(267, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, CloseDocumentHandler));
                                        __builder7.AddAttribute(268, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.AddMarkupContent(269, "<i class=\"fal fa-2x fa-window-close\"></i>");
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                }
                                ));
                                __builder5.CloseComponent();
                            }
                            ));
                            __builder4.CloseComponent();
                            __builder4.OpenComponent<Telerik.Blazor.Components.FormGroup>(270);
                            __builder4.AddComponentParameter(271, "Class", commentsClass);
                            __builder4.AddComponentParameter(272, "Columns", 2);
                            __builder4.AddComponentParameter(273, "ColumnSpacing", "18px");
                            __builder4.AddComponentParameter(274, "LabelText", (string)_loc["COMMENTS"]);
                            __builder4.AddAttribute(275, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<Telerik.Blazor.Components.FormItem>(276);
                                __builder5.AddComponentParameter(277, "Field", "InternalComment");
                                __builder5.AddComponentParameter(278, "Hint", (string)_loc["ONLY_VIEWABLE_HERE"]);
                                __builder5.AddComponentParameter(279, "EditorType", (Telerik.Blazor.FormEditorType?)Telerik.Blazor.FormEditorType.TextArea);
                                __builder5.AddComponentParameter(280, "LabelText", (string)_loc["INTERNAL_COMMENT"]);
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(281, "\n                                            ");
                                __builder5.OpenComponent<Telerik.Blazor.Components.FormItem>(282);
                                __builder5.AddComponentParameter(283, "Field", "StudentPortalComment");
                                __builder5.AddComponentParameter(284, "Hint", (string)_loc["COMMENTS_VIEWABLE_ON_STUDENT_PORTAL"]);
                                __builder5.AddComponentParameter(285, "EditorType", (Telerik.Blazor.FormEditorType?)Telerik.Blazor.FormEditorType.TextArea);
                                __builder5.AddComponentParameter(286, "LabelText", (string)_loc["STUDENT_PORTAL_COMMENT"]);
                                __builder5.CloseComponent();
                            }
                            ));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(287, "\n                                        ");
                            __builder4.OpenComponent<Telerik.Blazor.Components.FormGroup>(288);
                            __builder4.AddComponentParameter(289, "Class", commentsClass);
                            __builder4.AddAttribute(290, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<Telerik.Blazor.Components.FormItem>(291);
                                __builder5.AddAttribute(292, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<Telerik.Blazor.Components.TelerikButton>(293);
                                    __builder6.AddComponentParameter(294, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, SaveCommentsHandler));
                                    __builder6.AddComponentParameter(295, "ButtonType", Telerik.Blazor.ButtonType.Button);
                                    __builder6.AddComponentParameter(296, "ThemeColor", "primary");
                                    __builder6.AddAttribute(297, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.AddContent(298, _loc["SAVE_COMMENTS"]);
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(299, "\n                                                        ");
                                    __builder6.OpenComponent<Telerik.Blazor.Components.TelerikButton>(300);
                                    __builder6.AddComponentParameter(301, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HandleCancelCommentsClick));
                                    __builder6.AddComponentParameter(302, "ButtonType", Telerik.Blazor.ButtonType.Button);
                                    __builder6.AddAttribute(303, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.AddContent(304, _loc["CANCEL"]);
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                }
                                ));
                                __builder5.CloseComponent();
                            }
                            ));
                            __builder4.CloseComponent();
                            __builder4.OpenComponent<Telerik.Blazor.Components.FormGroup>(305);
                            __builder4.AddComponentParameter(306, "Columns", 3);
                            __builder4.AddComponentParameter(307, "LabelText", (string)_loc["EDIT_DOCUMENT_REQUEST"]);
                            __builder4.AddComponentParameter(308, "ColumnSpacing", "20px");
                            __builder4.AddAttribute(309, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<Telerik.Blazor.Components.FormItem>(310);
                                __builder5.AddAttribute(311, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenElement(312, "label");
                                    __builder6.AddAttribute(313, "for", "studentId");
                                    __builder6.AddContent(314, _loc["STUDENT"]);
                                    __builder6.CloseElement();
                                    __builder6.AddMarkupContent(315, "\n                                                    <br>\n                                                    ");
                                    __builder6.OpenElement(316, "span");
                                    __builder6.OpenElement(317, "b");
                                    __builder6.AddContent(318, _model.PersonName);
                                    __builder6.CloseElement();
                                    __builder6.CloseElement();
                                }
                                ));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(319, "\n                                            ");
                                __builder5.OpenComponent<Telerik.Blazor.Components.FormItem>(320);
                                __builder5.AddAttribute(321, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenElement(322, "label");
                                    __builder6.AddAttribute(323, "for", "docId");
                                    __builder6.AddContent(324, _loc["DOCUMENT_DEFINITION"]);
                                    __builder6.CloseElement();
                                    __builder6.AddMarkupContent(325, "\n                                                        <br>\n                                                        ");
                                    __builder6.OpenElement(326, "span");
                                    __builder6.OpenElement(327, "b");
                                    __builder6.AddContent(328, _model.DocumentationRequestDefinitionName);
                                    __builder6.CloseElement();
                                    __builder6.CloseElement();
                                }
                                ));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(329, "\n                                            ");
                                __builder5.OpenComponent<Telerik.Blazor.Components.FormItem>(330);
                                __builder5.AddAttribute(331, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenElement(332, "label");
                                    __builder6.AddAttribute(333, "for", "docId");
                                    __builder6.AddContent(334, _loc["DOCUMENT_REQUEST_STATUS"]);
                                    __builder6.CloseElement();
                                    __builder6.AddMarkupContent(335, "\n                                                        <br>\n                                                        ");
                                    __builder6.OpenElement(336, "span");
                                    __builder6.OpenElement(337, "b");
                                    __builder6.AddContent(338, _model.StatusName);
                                    __builder6.CloseElement();
                                    __builder6.CloseElement();
                                }
                                ));
                                __builder5.CloseComponent();
                            }
                            ));
                            __builder4.CloseComponent();
                            __builder4.OpenComponent<Telerik.Blazor.Components.FormGroup>(339);
                            __builder4.AddAttribute(340, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<Telerik.Blazor.Components.FormItem>(341);
                                __builder5.AddAttribute(342, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenElement(343, "span");
                                    __builder6.OpenElement(344, "b");
                                    __builder6.AddContent(345, errormessage);
                                    __builder6.CloseElement();
                                    __builder6.CloseElement();
                                }
                                ));
                                __builder5.CloseComponent();
                            }
                            ));
                            __builder4.CloseComponent();
                            if (_pdfReady)
                            {
                                __builder4.OpenComponent<Telerik.Blazor.Components.FormGroup>(346);
                                __builder4.AddComponentParameter(347, "LabelText", (string)_loc["DOCUMENT_PREVIEW"]);
                                __builder4.AddAttribute(348, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                    __builder5.OpenComponent<Telerik.Blazor.Components.FormItem>(349);
                                    __builder5.AddAttribute(350, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                        __builder6.OpenComponent<Telerik.Blazor.Components.TelerikPdfViewer>(351);
                                        __builder6.AddComponentParameter(352, "Width", "100%");
                                        __builder6.AddComponentParameter(353, "Height", "800px");
                                        __builder6.AddComponentParameter(354, "Data", pdfDocumentData);
                                        __builder6.AddAttribute(355, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                            __builder7.OpenComponent<Telerik.Blazor.Components.PdfViewerToolBar>(356);
                                            __builder7.AddAttribute(357, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                                __builder8.OpenComponent<Telerik.Blazor.Components.PdfViewerToolBarDownloadTool>(358);
                                                __builder8.CloseComponent();
                                                __builder8.AddMarkupContent(359, "\n                                                                ");
                                                __builder8.OpenComponent<Telerik.Blazor.Components.PdfViewerToolBarPrintTool>(360);
                                                __builder8.CloseComponent();
                                                __builder8.AddMarkupContent(361, "\n                                                                ");
                                                __builder8.OpenComponent<Telerik.Blazor.Components.PdfViewerToolBarSpacer>(362);
                                                __builder8.CloseComponent();
                                                __builder8.AddMarkupContent(363, "\n                                                                ");
                                                __builder8.OpenComponent<Telerik.Blazor.Components.PdfViewerToolBarPagerTool>(364);
                                                __builder8.CloseComponent();
                                                __builder8.AddMarkupContent(365, "\n                                                                ");
                                                __builder8.OpenComponent<Telerik.Blazor.Components.PdfViewerToolBarSpacer>(366);
                                                __builder8.CloseComponent();
                                                __builder8.AddMarkupContent(367, "\n                                                                ");
                                                __builder8.OpenComponent<Telerik.Blazor.Components.PdfViewerToolBarZoomTool>(368);
                                                __builder8.CloseComponent();
                                            }
                                            ));
                                            __builder7.CloseComponent();
                                        }
                                        ));
                                        __builder6.AddComponentReferenceCapture(369, (__value) => {
                                            pdfViewer = (Telerik.Blazor.Components.TelerikPdfViewer)__value;
                                        }
                                        );
                                        __builder6.CloseComponent();
                                    }
                                    ));
                                    __builder5.CloseComponent();
                                }
                                ));
                                __builder4.CloseComponent();
                            }
                        }
                        if (_showNewRequest)
                        {
                            __builder4.OpenComponent<Telerik.Blazor.Components.FormGroup>(370);
                            __builder4.AddComponentParameter(371, "Columns", 2);
                            __builder4.AddComponentParameter(372, "LabelText", (string)_loc["NEW_DOCUMENT_REQUEST"]);
                            __builder4.AddComponentParameter(373, "ColumnSpacing", "20px");
                            __builder4.AddAttribute(374, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                if (!singleStudentMode)
                                {
                                    __builder5.OpenComponent<Telerik.Blazor.Components.FormItem>(375);
                                    __builder5.AddComponentParameter(376, "Field", "IsStudentGroup");
                                    __builder5.AddComponentParameter(377, "ColSpan", 2);
                                    __builder5.AddAttribute(378, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                        __builder6.OpenElement(379, "label");
                                        __builder6.AddAttribute(380, "class", "k-label k-form-label");
                                        __builder6.AddAttribute(381, "for", "batchType");
                                        __builder6.AddContent(382, _loc["REQUEST_TYPE"]);
                                        __builder6.AddContent(383, "*");
                                        __builder6.CloseElement();
                                        __builder6.AddMarkupContent(384, "\n                                                        ");
                                        __builder6.OpenElement(385, "span");
                                        __builder6.AddAttribute(386, "id", "batchType");
                                        __builder6.OpenComponent<Telerik.Blazor.Components.TelerikButtonGroup>(387);
                                        __builder6.AddComponentParameter(388, "SelectionMode", Telerik.Blazor.ButtonGroupSelectionMode.Single);
                                        __builder6.AddAttribute(389, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                            __builder7.OpenComponent<Telerik.Blazor.Components.ButtonGroupToggleButton>(390);
                                            __builder7.AddComponentParameter(391, "Selected", !_newStudentDocumentRequest.IsStudentGroup);
                                            __builder7.AddComponentParameter(392, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => HandleRequestTypeClick(false)));
                                            __builder7.AddAttribute(393, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                                __builder8.AddContent(394, _loc["SINGLE_STUDENT"]);
                                            }
                                            ));
                                            __builder7.CloseComponent();
                                            __builder7.AddMarkupContent(395, "\n                                                                ");
                                            __builder7.OpenComponent<Telerik.Blazor.Components.ButtonGroupToggleButton>(396);
                                            __builder7.AddComponentParameter(397, "Selected", _newStudentDocumentRequest.IsStudentGroup);
                                            __builder7.AddComponentParameter(398, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => HandleRequestTypeClick(true)));
                                            __builder7.AddAttribute(399, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                                __builder8.AddContent(400, _loc["STUDENT_GROUP"]);
                                            }
                                            ));
                                            __builder7.CloseComponent();
                                        }
                                        ));
                                        __builder6.CloseComponent();
                                        __builder6.CloseElement();
                                    }
                                    ));
                                    __builder5.CloseComponent();
                                    __builder5.AddMarkupContent(401, "\n                                                ");
                                    __builder5.OpenComponent<Telerik.Blazor.Components.FormItem>(402);
                                    __builder5.AddAttribute(403, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                        __builder6.OpenElement(404, "label");
                                        __builder6.AddAttribute(405, "for", "studentId");
                                        __builder6.AddContent(406, _loc["STUDENT"]);
                                        __builder6.CloseElement();
                                        __builder6.AddMarkupContent(407, "\n                                                        ");
                                        __builder6.OpenComponent<WelreVio.Web.Shared.Academics.StudentComboBox>(408);
                                        __builder6.AddComponentParameter(409, "Enabled", !_newStudentDocumentRequest.IsStudentGroup);
                                        __builder6.AddComponentParameter(410, "StudentList", _studentsList);
                                        __builder6.AddComponentParameter(411, "OnChange", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Object>(this, HandleStudentChange));
                                        __builder6.AddComponentParameter(412, "StudentsToShow", 10);
                                        __builder6.AddComponentParameter(413, "MinimumLetters", 3);
                                        __builder6.AddComponentParameter(414, "StudentId", _newStudentDocumentRequest.StudentId);
                                        __builder6.AddComponentParameter(415, "StudentIdChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _newStudentDocumentRequest.StudentId = __value, _newStudentDocumentRequest.StudentId)));
                                        __builder6.CloseComponent();
                                    }
                                    ));
                                    __builder5.CloseComponent();
                                    __builder5.OpenComponent<Telerik.Blazor.Components.FormItem>(416);
                                    __builder5.AddAttribute(417, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                        __builder6.OpenElement(418, "label");
                                        __builder6.AddAttribute(419, "for", "studentId");
                                        __builder6.AddContent(420, _loc["STUDENT_GROUP"]);
                                        __builder6.CloseElement();
                                        __builder6.AddMarkupContent(421, "\n                                                        ");
                                        __Blazor.WelreVio.Sis.DocumentManagement.Components.DocumentationRequests.DocumentationRequests.TypeInference.CreateTelerikComboBox_2(__builder6, 422, 423, _newStudentDocumentRequest.IsStudentGroup, 424, "Name", 425, "Id", 426, _studentGroupList, 427, _newStudentDocumentRequest.StudentGroupId, 428, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _newStudentDocumentRequest.StudentGroupId = __value, _newStudentDocumentRequest.StudentGroupId)), 429, () => _newStudentDocumentRequest.StudentGroupId);
                                    }
                                    ));
                                    __builder5.CloseComponent();
                                }
                                __builder5.OpenComponent<Telerik.Blazor.Components.FormItem>(430);
                                __builder5.AddAttribute(431, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<WelreVio.Web.Shared.Common.SetupLabel>(432);
                                    __builder6.AddComponentParameter(433, "For", "docId");
                                    __builder6.AddComponentParameter(434, "Route", "/settings/config/{instid}/documentmanagement/definitions");
                                    __builder6.AddComponentParameter(435, "Name", (string)_loc["DOCUMENT_DEFINITION"]);
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(436, "\n                                                        ");
                                    __Blazor.WelreVio.Sis.DocumentManagement.Components.DocumentationRequests.DocumentationRequests.TypeInference.CreateTelerikComboBox_3(__builder6, 437, 438, "docId", 439, _documentDefinitions, 440, "Name", 441, "Id", 442, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Object>(this, HandleDocumentDefinitionChange), 443, _newStudentDocumentRequest.DocumentationRequestDefinitionId, 444, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _newStudentDocumentRequest.DocumentationRequestDefinitionId = __value, _newStudentDocumentRequest.DocumentationRequestDefinitionId)), 445, () => _newStudentDocumentRequest.DocumentationRequestDefinitionId);
                                }
                                ));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(446, "\n\n                                            ");
                                __builder5.OpenComponent<Telerik.Blazor.Components.FormItem>(447);
                                __builder5.AddComponentParameter(448, "Field", "TermId");
                                __builder5.AddAttribute(449, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<WelreVio.Web.Shared.Common.SetupLabel>(450);
                                    __builder6.AddComponentParameter(451, "For", "termId");
                                    __builder6.AddComponentParameter(452, "Route", "/settings/config/{instid}/academics/terms");
                                    __builder6.AddComponentParameter(453, "Name", (string)_loc["TERM"]);
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(454, "\n                                                    ");
                                    __Blazor.WelreVio.Sis.DocumentManagement.Components.DocumentationRequests.DocumentationRequests.TypeInference.CreateTelerikMultiColumnComboBox_4(__builder6, 455, 456, _selectedDocumentDefinition.DocumentScope == "T", 457, "termId", 458, _terms, 459, "Name", 460, "TermId", 461, _newStudentDocumentRequest.TermId, 462, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<System.Int32>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _newStudentDocumentRequest.TermId = __value, _newStudentDocumentRequest.TermId)), 463, () => _newStudentDocumentRequest.TermId, 464, (__builder7) => {
                                        __builder7.OpenComponent<Telerik.Blazor.Components.MultiColumnComboBoxColumn>(465);
                                        __builder7.AddComponentParameter(466, "Field", "Name");
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(467, "\n                                                            ");
                                        __builder7.OpenComponent<Telerik.Blazor.Components.MultiColumnComboBoxColumn>(468);
                                        __builder7.AddComponentParameter(469, "Field", "Code");
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(470, "\n                                                            ");
                                        __builder7.OpenComponent<Telerik.Blazor.Components.MultiColumnComboBoxColumn>(471);
                                        __builder7.AddComponentParameter(472, "Field", "StartDate");
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(473, "\n                                                            ");
                                        __builder7.OpenComponent<Telerik.Blazor.Components.MultiColumnComboBoxColumn>(474);
                                        __builder7.AddComponentParameter(475, "Field", "EndDate");
                                        __builder7.CloseComponent();
                                    }
                                    );
                                    if (_selectedDocumentDefinition.DocumentScope == "S")
                                    {
                                        __builder6.OpenElement(476, "small");
                                        __builder6.AddContent(477, _loc["TERM_IS_NOT_REQUIRED_FOR_THIS_DOCUMENT_TYPE"]);
                                        __builder6.CloseElement();
                                    }
                                }
                                ));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(478, "\n\n\n                                            ");
                                __builder5.OpenComponent<Telerik.Blazor.Components.FormItem>(479);
                                __builder5.AddComponentParameter(480, "ColSpan", 2);
                                __builder5.AddAttribute(481, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    if (validationMessages.Any())
                                    {
                                        __builder6.OpenElement(482, "ul");
                                        foreach (var item in validationMessages)
                                        {
                                            __builder6.OpenElement(483, "li");
                                            __builder6.AddContent(484, item);
                                            __builder6.CloseElement();
                                        }
                                        __builder6.CloseElement();
                                    }
                                }
                                ));
                                __builder5.CloseComponent();
                            }
                            ));
                            __builder4.CloseComponent();
                            __builder4.OpenComponent<Telerik.Blazor.Components.FormGroup>(485);
                            __builder4.AddAttribute(486, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<Telerik.Blazor.Components.FormItem>(487);
                                __builder5.AddAttribute(488, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<Telerik.Blazor.Components.TelerikButton>(489);
                                    __builder6.AddComponentParameter(490, "ButtonType", Telerik.Blazor.ButtonType.Submit);
                                    __builder6.AddComponentParameter(491, "ThemeColor", "primary");
                                    __builder6.AddAttribute(492, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.AddContent(493, _loc["SAVE"]);
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(494, "\n                                                        ");
                                    __builder6.OpenComponent<Telerik.Blazor.Components.TelerikButton>(495);
                                    __builder6.AddComponentParameter(496, "ButtonType", Telerik.Blazor.ButtonType.Button);
                                    __builder6.AddComponentParameter(497, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnClearNewHandler));
                                    __builder6.AddAttribute(498, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.AddContent(499, _loc["CANCEL"]);
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                }
                                ));
                                __builder5.CloseComponent();
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                    }
                    ));
                    __builder3.AddAttribute(500, "FormButtons", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(501, "\n                    ");
                    __builder3.OpenElement(502, "div");
                    __builder3.AddAttribute(503, "class", "pt-2");
                    __builder3.OpenComponent<Telerik.Blazor.Components.TelerikButton>(504);
                    __builder3.AddComponentParameter(505, "Title", (string)_loc["CLOSE"]);
                    __builder3.AddComponentParameter(506, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, CloseDocumentHandler));
                    __builder3.AddAttribute(507, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.AddContent(508, "Close");
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(509, "\n\n");
            __builder.OpenComponent<Telerik.Blazor.Components.TelerikDialog>(510);
            __builder.AddComponentParameter(511, "Width", "40%");
            __builder.AddComponentParameter(512, "Title", (string)_loc["WARNING"]);
            __builder.AddComponentParameter(513, "Visible", _dialogVisible);
            __builder.AddComponentParameter(514, "VisibleChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _dialogVisible = __value, _dialogVisible)));
            __builder.AddAttribute(515, "DialogContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(516, "p");
                __builder2.AddContent(517, _loc["DOCUMENTATION_REQUEST_DELETE_WARNING"]);
                __builder2.CloseElement();
            }
            ));
            __builder.AddAttribute(518, "DialogButtons", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<Telerik.Blazor.Components.TelerikButton>(519);
                __builder2.AddComponentParameter(520, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ConfirmDeleteHandler));
                __builder2.AddAttribute(521, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(522, _loc["CONFIRM"]);
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(523, "\n        ");
                __builder2.OpenComponent<Telerik.Blazor.Components.TelerikButton>(524);
                __builder2.AddComponentParameter(525, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, CloseDialogHandler));
                __builder2.AddAttribute(526, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(527, _loc["CLOSE"]);
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(528, "\n\n");
            __builder.AddMarkupContent(529, @"<style>
    .k-scrollview-next .k-icon,
    .k-scrollview-prev .k-icon {
        font-size: 2.5em;
    }

    .div-visible {
        display: block;
    }

    .div-hidden {
        display: none;
    }

</style>");
        }
        #pragma warning restore 1998

        [CascadingParameter]
        public bool isReadonly { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        [Parameter]
        public int StudentId { get; set; }

        [Parameter]
        public int id { get; set; }

        private bool singleStudentMode { get; set; }
        private bool _pageable { get; set; }
        private List<int?> _gridPageSizes => new List<int?> { 15, 30, 50, 100 };
        private GridSettingsComponent<DocumentationRequestModel> documentsGridSettings { get; set; }
        private TelerikGrid<DocumentationRequestModel> documentsGrid { get; set; }
        private bool _showNewRequest { get; set; }
        private bool _showUploadFile { get; set; }
        private bool _showDocumentEdit { get; set; }
        private TelerikPdfViewer pdfViewer { get; set; }
        private byte[] pdfDocumentData { get; set; }
        private bool loaderVisible { get; set; }
        private string loaderText { get; set; }
        private string holdLabel { get; set; }
        private InputFile DocumentFileUpload { get; set; }
        private string _fileLabel { get; set; }
        private string errormessage { get; set; }
        private bool _pdfReady { get; set; }
        private bool _dialogVisible { get; set; }
        private int _deleteDocumentId { get; set; }
        public bool StudentHasHold { get; set; }

        [Inject]
        private ITermsService _termService { get; set; }
        [Inject]
        private IStudentGroupsService _studentGroupService { get; set; }
        [Inject]
        private IDocumentationRequestsService<DocumentationRequestModel> _documentRequestService { get; set; }
        [Inject]
        private IPeopleService _peopleService { get; set; }
        [Inject]
        private IUserProfileService _userProfileService { get; set; }
        [Inject]
        private IDocumentationRequestsService<DocumentationRequestModel> _documentRequestsService { get; set; }
        [Inject]
        private IDocumentationRequestDefinitionsService _documentationDefinitionsService { get; set; }
        [Inject]
        private IStudentsService _studentsService { get; set; }
        [Inject]
        private NavigationManager _navigationManager { get; set; }
        [Inject]
        private IJSRuntime jsRuntime { get; set; }
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        private int _studentId { get; set; } = -1;
        private int _documentId { get; set; } = -1;
        private int _pageSize { get; set; } = 15;
        private List<StudentTermUsageModel> _allTerms { get; set; } = new List<StudentTermUsageModel>();
        private List<StudentTermUsageModel> _terms { get; set; } = new List<StudentTermUsageModel>();
        private string commentsClass { get; set; } = "div-hidden";
        private string gridClass { get; set; } = "div-visible";
        private string editClass { get; set; } = "div-hidden";
        private DocumentationRequestModel _model { get; set; } = new DocumentationRequestModel();
        private List<StudentQueryResponseModel> _studentsList { get; set; } = new List<StudentQueryResponseModel>();
        private List<DocumentationRequestDefinitionListModel> _documentDefinitions { get; set; } = new List<DocumentationRequestDefinitionListModel>();
        private List<StudentGroupListModel> _studentGroupList { get; set; } = new List<StudentGroupListModel>();
        private DocumentationRequestDefinitionListModel _selectedDocumentDefinition { get; set; } = new DocumentationRequestDefinitionListModel();
        private List<DocumentationRequestModel> _documentationRequests { get; set; } = new List<DocumentationRequestModel>();
        private DocumentationRequestModel _newStudentDocumentRequest { get; set; } = new DocumentationRequestModel();
        private List<SelectOptionModel> _statusesList { get; set; } = new List<SelectOptionModel>();
        private DocumentationRequestModel _uploadDocumentRequest { get; set; } = new DocumentationRequestModel();
        private Guid _inputFileId = Guid.NewGuid();
        private string gridSize { get; set; } = "100vh";
        private string[] validationMessages = Array.Empty<string>();
        private string _dialogDescription { get; set; } = string.Empty;
        private string MessageHold { get; set; } = string.Empty;

        protected override async Task OnInitializedAsync()
        {
            singleStudentMode = _navigationManager.Uri.Contains("/students");
            _pdfReady = false;
            _statusesList = new List<SelectOptionModel>
            {
                new SelectOptionModel { Name = _loc["PENDING_PAYMENT"], Id = 0 },
                new SelectOptionModel { Name = _loc["PAYMENT_CONFIRMED"], Id = 2 },
                new SelectOptionModel { Name = _loc["PENDING"], Id = 3 },
                new SelectOptionModel { Name = _loc["PROCESSING"], Id = 4 },
                new SelectOptionModel { Name = _loc["ON_HOLD"], Id = 5 },
                new SelectOptionModel { Name = _loc["CANCELED"], Id = 6 },
                new SelectOptionModel { Name = _loc["READY"], Id = 7 },
                new SelectOptionModel { Name = _loc["DENIED"], Id = 8 }
            };
            editClass = "div-hidden";
            gridClass = "div-visible";
            gridSize = "90vh";
            if (!singleStudentMode)
            {
                _studentGroupList = await _studentGroupService.GetListAsync(false);
            }
        }

        protected override async Task OnParametersSetAsync()
        {
            if (_studentId != StudentId)
            {
                editClass = "div-hidden";
                gridClass = "div-hidden";
                _studentId = StudentId;
                await RefreshList();
            }
            if (id != _documentId)
            {
                _documentId = id;
                loaderVisible = true;
                editClass = "div-hidden";
                gridClass = "div-hidden";
                if (!_documentationRequests.Any())
                {
                    await RefreshList();
                }
                if (_documentId == -1)
                {
                    editClass = "div-visible";
                    validationMessages = new List<string>().ToArray();
                    var request = new DocumentationRequestModel
                    {
                        DateRequested = DateTimeOffset.Now,
                        StatusId = DocumentRequestStatusEnum.Pending,
                        StudentId = _studentId
                    };
                    _newStudentDocumentRequest = request;
                    _showUploadFile = false;
                    _showNewRequest = true;
                    _showDocumentEdit = false;
                }
                else if (_documentId > 0)
                {
                    editClass = "div-visible";
                    errormessage = "";
                    _pdfReady = false;
                    _showNewRequest = false;
                    _showDocumentEdit = true;
                    _showUploadFile = false;
                    _model = _documentationRequests.FirstOrDefault(w => w.Id == _documentId) ?? new DocumentationRequestModel();
                    holdLabel = _model.StatusId == DocumentRequestStatusEnum.OnHold ? _loc["RELEASE_HOLD"] : _loc["PLACE_ON_HOLD"];
                    SetStatusName();
                    if (!string.IsNullOrEmpty(_model.StorageIdentifier))
                    {
                        await LoadTheDocument();
                    }
                    await GetStudentHolds();
                }
                else
                {
                    gridClass = "div-visible";
                }
                loaderVisible = false;
            }
        }

        private void OnGridUpdate(GridCommandEventArgs args)
        {
            var item = args.Item as DocumentationRequestModel;
            var existing = _documentationRequests.FirstOrDefault(w => w.Id == item.Id);
            if (existing != null)
            {
                existing.StatusId = item.StatusId;
                existing.StatusDate = item.StatusDate;
                existing.IsModified = item.IsModified;
            }
        }

        private async Task HandleGridStateInit(GridStateEventArgs<DocumentationRequestModel> args)
        {
            if (documentsGridSettings == null)
            {
                return;
            }
            await documentsGridSettings.OpenDefaultView(args);
        }

        private async Task HandleRefreshClick()
        {
            await RefreshList();
        }

        private async Task RefreshList()
        {
            if (singleStudentMode)
            {
                _documentationRequests = await _documentRequestsService.GetListByIdAsync(_studentId);
            }
            else
            {
                _documentationRequests = await _documentRequestsService.GetListAsync();
            }
            await LoadTermsForStudent(_studentId);
            await LoadDocumentationRequestDefinitions(_studentId);
            _pageable = _documentationRequests.Count() > 15;
        }

        private async Task LoadDocumentationRequestDefinitions(int studentid)
        {
            int termsRegisteredCount = _allTerms.Count(w => w.WhereUsed == "REG");
            List<DocumentationRequestDefinitionListModel> definitions = await _documentationDefinitionsService.GetListAsync(true, null);
            _documentDefinitions = definitions
                .Where(w => termsRegisteredCount >= w.MinimumNumberOfTerms
                    && (!w.TermRegistrationRequired || termsRegisteredCount > 0)
                    && !new[] { "T2202", "1098-T", "T4A" }.Any(code => w.Code.Contains(code)))
                .ToList();
        }

        private async Task HandleReplaceDocumentClick(MouseEventArgs args)
        {
            await ClearTheDocument();
            HandleUploadDocumentClick(_model);
        }

        private async Task HandleGenerateDocumentClick(MouseEventArgs args)
        {
            await LoadTheDocument();
        }

        private void HandleClearUploadClick()
        {
            _uploadDocumentRequest = new DocumentationRequestModel();
            DocumentFileUpload = new InputFile();
            _inputFileId = Guid.NewGuid();
            _fileLabel = string.Empty;
            _showNewRequest = false;
            _showDocumentEdit = _documentId > 0;
            _showUploadFile = false;
            if (!_showDocumentEdit)
            {
                editClass = "div-hidden";
                gridClass = "div-visible";
            }
        }

        private void HandleViewCommentsClick(MouseEventArgs args)
        {
            commentsClass = "div-visible";
        }

        private void HandleCancelCommentsClick(MouseEventArgs args)
        {
            commentsClass = "div-hidden";
        }

        private async Task SaveCommentsHandler(MouseEventArgs args)
        {
            HttpResponseMessage response = await _documentRequestService.UpdateDocumentationRequests(new List<DocumentationRequestModel> { _model });
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["COMMENTS_SAVED"]);
                await SendStudentNotification(_model.PersonId, _model.StudentId, _model.DocumentationRequestDefinitionName);
                commentsClass = "div-hidden";
            }
            else
            {
                string message = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["ERROR_UPDATING_DOCUMENT_COMMENTS"], message);
            }
        }

        private async Task HandleDenyDocumentClick(MouseEventArgs args)
        {
            _model.StatusId = DocumentRequestStatusEnum.Denied;
            HttpResponseMessage response = await _documentRequestService.UpdateDocumentationRequests(new List<DocumentationRequestModel> { _model });
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["DOCUMENT_REQUEST_DENIED"]);
                await SendStudentNotification(_model.PersonId, _model.StudentId, _model.DocumentationRequestDefinitionName);
            }
            else
            {
                string message = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["ERROR_UPDATING_DOCUMENT_REQUEST_STATUS"], message);
            }
            SetStatusName();
        }

        private async Task HandleToggleHoldDocumentClick(MouseEventArgs args)
        {
            if (_model.StatusId == DocumentRequestStatusEnum.OnHold)
            {
                _model.StatusId = DocumentRequestStatusEnum.Pending;
            }
            else
            {
                _model.StatusId = DocumentRequestStatusEnum.OnHold;
            }
            SetStatusName();
            HttpResponseMessage response = await _documentRequestService.UpdateDocumentationRequests(new List<DocumentationRequestModel> { _model });
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["HOLD_STATUS_UPDATED"]);
                await SendStudentNotification(_model.PersonId, _model.StudentId, _model.DocumentationRequestDefinitionName);
                holdLabel = _model.StatusId == DocumentRequestStatusEnum.OnHold ? _loc["RELEASE_HOLD"] : _loc["PLACE_ON_HOLD"];
            }
            else
            {
                string message = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["ERROR_UPDATING_DOCUMENT_REQUEST_STATUS"], message);
            }
        }

        private async Task HandleApproveDocumentClick(MouseEventArgs args)
        {
            _model.StatusId = DocumentRequestStatusEnum.Ready;
            SetStatusName();
            HttpResponseMessage response = await _documentRequestService.UpdateDocumentationRequests(new List<DocumentationRequestModel> { _model });
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["DOCUMENT_APPROVED"]);
                await SendStudentNotification(_model.PersonId, _model.StudentId, _model.DocumentationRequestDefinitionName);
            }
            else
            {
                string message = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["ERROR_UPDATING_DOCUMENT_REQUEST_STATUS"], message);
            }
        }

        private async Task ClearDocumentHandler(MouseEventArgs args)
        {
            await ClearTheDocument();
        }

        private async Task LoadTheDocument()
        {
            _pdfReady = false;
            loaderVisible = true;
            loaderText = _loc["THE_DOCUMENT_IS_LOADING"];
            errormessage = "";
            HttpResponseMessage response = await _documentRequestService.GenerateRequestedDocumentationAsync(_model.Id, new Dictionary<string, string>
            {
                { "TermId", _model.TermId.GetValueOrDefault().ToString() }
            });
            loaderVisible = false;
            if (response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadFromJsonAsync<GenerateDocumentationCommandResponse>();
                if (result.Success)
                {
                    byte[] documentBytes = Convert.FromBase64String(result.OutputDocument);
                    pdfDocumentData = documentBytes;
                    _model.StatusId = result.StatusId;
                    _model.StorageIdentifier = result.StorageIdentifier;
                    SetStatusName();
                    StateHasChanged();
                    _pdfReady = true;
                }
                else
                {
                    errormessage = result.Message;
                }
            }
            else
            {
                loaderVisible = false;
                errormessage = "Error: " + response.StatusCode.ToString();
            }
        }

        private async Task ClearTheDocument()
        {
            loaderVisible = true;
            loaderText = _loc["CLEARING_THE_DOCUMENT_IMAGE"];
            errormessage = "";
            HttpResponseMessage response = await _documentRequestService.ClearRequestedDocumentationAsync(_model.Id);
            loaderVisible = false;
            if (response.IsSuccessStatusCode)
            {
                _pdfReady = false;
                StateHasChanged();
                _model.StatusId = DocumentRequestStatusEnum.Pending;
                _model.StorageIdentifier = string.Empty;
                StateHasChanged();
                SetStatusName();
            }
            else
            {
                errormessage = "Error: " + response.StatusCode.ToString();
            }
        }

        private void SetStatusName()
        {
            _model.StatusName = _statusesList.FirstOrDefault(w => w.Id == (int)_model.StatusId)?.Name ?? _loc["STATUS_UNKNOWN"];
        }

        private void HandleUploadDocumentClick(DocumentationRequestModel item)
        {
            _showNewRequest = false;
            _showUploadFile = true;
            _uploadDocumentRequest = item;
            editClass = "div-visible";
            gridClass = "div-hidden";
        }

        private async Task HandleRequestTypeClick(bool isGroup)
        {
            _newStudentDocumentRequest.IsStudentGroup = isGroup;
            if (isGroup)
            {
                List<TermListModel> terms = await _termService.GetListAsync(true, null);
                _terms = terms.Select(s => new StudentTermUsageModel
                {
                    Code = s.Code,
                    Name = s.Name,
                    TermId = s.Id,
                    StartDate = DateOnly.FromDateTime(s.StartDate),
                    EndDate = DateOnly.FromDateTime(s.EndDate)
                }).ToList();
            }
        }

        private async Task HandleStudentChange(object value)
        {
            _newStudentDocumentRequest.DocumentationRequestDefinitionId = 0;
            int id = (int)value;
            await LoadTermsForStudent(id);
            await LoadDocumentationRequestDefinitions(id);
        }

        private async Task LoadTermsForStudent(int id)
        {
            _terms = new List<StudentTermUsageModel>();
            if (id == 0)
            {
                return;
            }
            _allTerms = await _studentsService.GetTermUsageListAsync(id);
            if (_selectedDocumentDefinition != null && _selectedDocumentDefinition.DocumentScope == "T")
            {
                if (_selectedDocumentDefinition.TermRegistrationRequired)
                {
                    _terms.AddRange(_allTerms.Where(w => w.WhereUsed == "REG"));
                }
                else
                {
                    _terms.AddRange(_allTerms.Select(s => new StudentTermUsageModel
                    {
                        Code = s.Code,
                        Name = s.Name,
                        TermId = s.TermId,
                        StartDate = s.StartDate,
                        EndDate = s.EndDate
                    }).DistinctBy(d => d.TermId));
                }
            }
            var termsArray = _terms.ToArray();
            _terms = termsArray.ToList();
            StateHasChanged();
        }

        private async void HandleDocumentDefinitionChange(object value)
        {
            int id = (int)value;
            _selectedDocumentDefinition = _documentDefinitions.FirstOrDefault(w => w.Id == id) ?? new DocumentationRequestDefinitionListModel();
            _newStudentDocumentRequest.TermId = null;
            if (!_newStudentDocumentRequest.IsStudentGroup)
            {
                await LoadTermsForStudent(_newStudentDocumentRequest.StudentId);
            }
        }

        private void HandleInputFileChange(InputFileChangeEventArgs e)
        {
            _file = e.File;
            _jsImageStream = _file.OpenReadStream(15728640L);
            _fileLabel = _file.Name + " (" + _file.ContentType + ")";
        }

        private void HandleItemStatusChanged(DocumentationRequestModel item, DocumentRequestStatusEnum id)
        {
            item.StatusId = id;
            item.StatusDate = DateTimeOffset.Now;
            item.IsModified = true;
        }

        private void NavigateToDocumentId(int id)
        {
            if (singleStudentMode)
            {
                if (id == 0)
                {
                    _navigationManager.NavigateTo($"/students/{StudentId}/documentrequests");
                    return;
                }
                _navigationManager.NavigateTo($"/students/{StudentId}/documentrequests/{id}");
                return;
            }
            _navigationManager.NavigateTo($"/main/documentrequests/{id}");
        }

        private void CloseDocumentHandler()
        {
            _showDocumentEdit = false;
            NavigateToDocumentId(0);
        }

        private void HandleEditRequestClick(int docRequestId)
        {
            NavigateToDocumentId(docRequestId);
        }

        private void NewDocumentRequestHandler()
        {
            NavigateToDocumentId(-1);
        }

        private void OnClearNewHandler()
        {
            _newStudentDocumentRequest = new DocumentationRequestModel();
            NavigateToDocumentId(0);
        }

        private async Task OnSaveDocRequestHandler()
        {
            validationMessages = new List<string>().ToArray();
            var messages = new List<string>();
            if ((_newStudentDocumentRequest.IsStudentGroup && _newStudentDocumentRequest.StudentGroupId > 0)
                || (!_newStudentDocumentRequest.IsStudentGroup && _newStudentDocumentRequest.StudentId > 0 && _newStudentDocumentRequest.DocumentationRequestDefinitionId > 0))
            {
                if (_selectedDocumentDefinition.DocumentScope == "T")
                {
                    if (_newStudentDocumentRequest.TermId.GetValueOrDefault() == 0)
                    {
                        messages.Add(_loc["TERM_SELECTION_IS_REQUIRED_FOR_THIS_DOCUMENT"]);
                        validationMessages = messages.ToArray();
                        return;
                    }
                }
                if (!_newStudentDocumentRequest.IsStudentGroup)
                {
                    StudentDetailModel student = await _studentsService.GetAsync(_newStudentDocumentRequest.StudentId);
                    _newStudentDocumentRequest.PersonId = student.PersonId;
                    _newStudentDocumentRequest.StudentIdentifier = student.StudentIdentifier;
                }
                var definition = _documentDefinitions.FirstOrDefault(w => w.Id == _newStudentDocumentRequest.DocumentationRequestDefinitionId);
                if (definition != null && definition.IsDynamic)
                {
                    _newStudentDocumentRequest.StatusId = definition.RequiresStaffReview ? DocumentRequestStatusEnum.Processing : DocumentRequestStatusEnum.Ready;
                }
                HttpResponseMessage response = await _documentRequestsService.AddDocumentationRequests(new List<DocumentationRequestModel> { _newStudentDocumentRequest });
                if (response.IsSuccessStatusCode)
                {
                    notifier.ShowSuccess(_loc["DOCUMENT_REQUEST_SAVED"]);
                    OnClearNewHandler();
                    await RefreshList();
                }
                else
                {
                    string message = await response.Content.ReadAsStringAsync();
                    notifier.ShowError(_loc["ERROR_SAVING_DOCUMENT_REQUEST"], message);
                }
            }
        }

        private async Task OnSaveGridHandler()
        {
            var modified = _documentationRequests.Where(x => x.IsModified).ToList();
            if (modified.Count > 0)
            {
                HttpResponseMessage response = await _documentRequestsService.UpdateDocumentationRequests(modified);
                if (response.IsSuccessStatusCode)
                {
                    notifier.ShowSuccess(_loc["DOCUMENT_REQUESTS_SAVED"]);
                    await RefreshList();
                }
                else
                {
                    string message = await response.Content.ReadAsStringAsync();
                    notifier.ShowError(_loc["ERROR_SAVING_DOCUMENT_REQUESTS"], message);
                }
            }
        }

        private async Task OnUploadFileHandler()
        {
            if (_file == null)
            {
                return;
            }
            int maxFileSize = 15728640;
            var fileContent = new StreamContent(_file.OpenReadStream(maxFileSize));
            fileContent.Headers.ContentType = new MediaTypeHeaderValue(_file.ContentType);
            using (var content = new MultipartFormDataContent())
            {
                content.Add(fileContent, "\"files\"", _file.Name);
                var uploadResponse = await _documentRequestsService.UploadDocumentationAsync(_uploadDocumentRequest.Id, content);
                var result = await uploadResponse.Content.ReadFromJsonAsync<UploadResultModel>();
                if (result.ErrorCode == 0 && result.Uploaded)
                {
                    notifier.ShowSuccess(_loc["DOCUMENT_FILE_UPLOADED"]);
                    await SendStudentNotification(_uploadDocumentRequest.PersonId, _uploadDocumentRequest.StudentId, _uploadDocumentRequest.DocumentationRequestDefinitionName);
                }
                else
                {
                    notifier.ShowError(_loc["DOCUMENT_FILE_FAILED_TO_UPLOAD"] + $" (result code:{result.ErrorCode})");
                }
                HandleClearUploadClick();
                await RefreshList();
            }
        }

        private async Task SendStudentNotification(int studentPersonId, int studentId, string docName)
        {
            UserProfileModel profile = await _userProfileService.GetProfileAsync();
            await _peopleService.SendWebRequestAsync(studentPersonId, new SendWebRequestMessage
            {
                SenderId = profile.PersonId,
                SenderRoleTypeId = 7,
                SenderEntityId = profile.Id,
                RecipientId = studentPersonId,
                RecipientRoleTypeId = 2,
                RecipientEntityId = studentId,
                Text = "The status of your documentation request has been updated - (" + docName + ") - you can view the status in the Documentation section of the portal."
            });
        }

        private async Task HandleStudentNameClick(int studentId)
        {
            string url = $"/students/{studentId}/summary";
            await jsRuntime.InvokeVoidAsync("open", url, "_blank");
        }

        private async Task GetStudentHolds()
        {
            try
            {
                StudentHasHold = false;
                MessageHold = string.Empty;
                List<DocumentationRequestDefinitionListModel> definitions = _documentDefinitions;
                if (definitions == null)
                {
                    Console.WriteLine("Student Hold : Document Definition List is null");
                    definitions = await _documentationDefinitionsService.GetListAsync(true, null);
                    if (definitions == null)
                    {
                        Console.WriteLine("Student Hold : Document Definition List is still null even after second attempt");
                        return;
                    }
                }
                var holdCode = AcademicsConstantListsValues.HoldProcesses_Code_OfficialTranscript ?? "OFFICIALTRANSCRIPT";
                var applicableDefinition = definitions.FirstOrDefault(x => x.ReportSource != null
                    && x.ReportSource.ToUpper().Replace(" ", "").Contains(holdCode)
                    && x.Id == _model.DocumentationRequestDefinitionId);
                if (applicableDefinition == null)
                {
                    Console.WriteLine("Student Hold : This document request is not applicable for a hold");
                    return;
                }
                if (new[] { DocumentRequestStatusEnum.Canceled, DocumentRequestStatusEnum.Ready, DocumentRequestStatusEnum.Denied }.Contains(_model.StatusId))
                {
                    Console.WriteLine("Student Hold : This document request is not valid for a new hold");
                    return;
                }
                List<StudentHoldListModel> holds = await _studentsService.GetHoldListAsync(_model.StudentId, 0);
                if (holds == null)
                {
                    return;
                }
                var activeHolds = holds.Where(x => !x.DateReleased.HasValue && x.HoldProcesses.Contains(holdCode)).ToList();
                if (activeHolds == null || activeHolds.Count == 0)
                {
                    Console.WriteLine("Student Hold : Student has no hold for this document");
                    return;
                }
                StudentHasHold = true;
                MessageHold = MessageHold + _loc["THE_STUDENT_HAS_ONE_OR_MORE_HOLD_S_THAT_DOES_NOT_ALLOW_THIS_DOCUMENT_REQUEST_TO_BE_PROCESSED_REMOVE_THE_HOLD_S_IN_ORDER_TO_APPROVE_THE_REQUEST"] + ".";
                foreach (var hold in activeHolds)
                {
                    MessageHold = MessageHold + _loc["Hold Name"] + " : " + hold.HoldReasonName + ". " + _loc["COMMENT"] + " : " + hold.Comment;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Console.WriteLine("Student Hold : Exception Occured");
                StudentHasHold = false;
                MessageHold = string.Empty;
            }
            StateHasChanged();
        }

        private void HandleRemoveClick(DocumentationRequestModel document)
        {
            _dialogVisible = true;
            _deleteDocumentId = document.Id;
        }

        private async Task ConfirmDeleteHandler()
        {
            HttpResponseMessage response = await _documentRequestService.DeleteDocumentationRequestAsync(_deleteDocumentId);
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["DOCUMENTATION_REQUEST_DELETED_MESSAGE"]);
                await RefreshList();
            }
            else
            {
                string message = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["DOCUMENTATION_REQUEST_DELETED_FAILED_MESSAGE"], message);
            }
            CloseDialogHandler();
        }

        private void CloseDialogHandler()
        {
            _dialogVisible = false;
            _deleteDocumentId = 0;
        }
    }
}
#pragma warning restore 1591
