// Functions the app calls through IJSRuntime.

// The culture the user chose, kept across visits.
window.getBlazorCulture = () => window.localStorage["BlazorCulture"] || null;
window.setBlazorCulture = (value) => { window.localStorage["BlazorCulture"] = value; };

// Settings of the signed-in session (tenant, institution, student, tokens).
window.saveUserSessionSetting = (key, value) => {
    if (value === null || value === undefined) {
        window.sessionStorage.removeItem(key);
    } else {
        window.sessionStorage.setItem(key, String(value));
    }
};
window.getUserSessionSetting = (key) => window.sessionStorage.getItem(key);

window.clipboardCopy = {
    copyText: (text) => navigator.clipboard.writeText(text),
    pasteText: () => navigator.clipboard.readText()
};

function downloadBlob(fileName, blob) {
    const url = URL.createObjectURL(blob);
    const anchor = document.createElement("a");
    anchor.href = url;
    anchor.download = fileName ?? "";
    document.body.appendChild(anchor);
    anchor.click();
    anchor.remove();
    URL.revokeObjectURL(url);
}

// Saves text content as a file.
window.saveFile = (fileName, content, mimeType) =>
    downloadBlob(fileName, new Blob([content], { type: mimeType || "text/plain" }));

// Saves base64 content as a file.
window.saveFileBase64 = (fileName, base64, mimeType) => {
    const bytes = Uint8Array.from(atob(base64 || ""), c => c.charCodeAt(0));
    downloadBlob(fileName, new Blob([bytes], { type: mimeType || "application/octet-stream" }));
};

// Saves a DotNetStreamReference as a file.
window.downloadFileFromStream = async (fileName, streamReference) => {
    const buffer = await streamReference.arrayBuffer();
    downloadBlob(fileName, new Blob([buffer]));
};

// Closes any open drop-down menu of the page.
window.closeMenu = () => {
    document.querySelectorAll(".dropdown-menu.show, .show[data-menu]").forEach(e => e.classList.remove("show"));
    if (document.activeElement) {
        document.activeElement.blur();
    }
};

window.getElementSize = (id) => {
    const element = document.getElementById(id);
    return element ? { width: Math.round(element.clientWidth), height: Math.round(element.clientHeight) } : { width: 0, height: 0 };
};

// Workflow diagram: a plain list of the workflow's actions stands in for a drawing library.
// Each action can be opened, and an action can be added after it.
const diagrams = new WeakMap();

window.createWidget = (name, wrapper, elementId, dotNetRef, data) => window[name](wrapper, elementId, dotNetRef, data);

window.createDiagram = (wrapper, elementId, dotNetRef, actions) => {
    const state = { dotNetRef, actions: actions || [], zoom: 1 };
    diagrams.set(wrapper, state);
    drawDiagram(wrapper, elementId, state);
};

function actionLabel(action) {
    return action.name || action.description || action.actionTypeName || ("#" + action.id);
}

function drawDiagram(wrapper, elementId, state) {
    const host = wrapper.querySelector("#" + elementId);
    if (!host) {
        return;
    }
    host.innerHTML = "";
    const list = document.createElement("ol");
    list.className = "workflow-diagram";
    list.style.transform = `scale(${state.zoom})`;
    list.style.transformOrigin = "top left";
    state.actions.forEach((action, index) => {
        const item = document.createElement("li");
        const open = document.createElement("button");
        open.type = "button";
        open.className = "btn btn-link";
        open.textContent = actionLabel(action);
        open.onclick = () => index === 0 && !action.id
            ? state.dotNetRef.invokeMethodAsync("OpenTrigger")
            : state.dotNetRef.invokeMethodAsync("HandleViewUpdateActionPage", action.id);
        const add = document.createElement("button");
        add.type = "button";
        add.className = "btn btn-link";
        add.textContent = "+";
        add.title = "Add";
        add.onclick = () => state.dotNetRef.invokeMethodAsync("AddAction", String(action.id ?? ""));
        item.append(open, add);
        list.appendChild(item);
    });
    host.appendChild(list);
}

window.createAction = (wrapper, elementId, action, connectionId, zoom) => {
    const state = diagrams.get(wrapper);
    if (!state) {
        return;
    }
    const after = state.actions.findIndex(a => String(a.id ?? "") === String(connectionId));
    state.actions.splice(after + 1, 0, action);
    state.zoom = zoom;
    drawDiagram(wrapper, elementId, state);
};

window.setZoom = (wrapper, elementId, zoom) => {
    const state = diagrams.get(wrapper);
    if (state) {
        state.zoom = zoom;
        drawDiagram(wrapper, elementId, state);
    }
};

window.destroyWidgets = (wrapper) => {
    if (wrapper) {
        diagrams.delete(wrapper);
        wrapper.querySelectorAll("#diagram").forEach(e => e.innerHTML = "");
    }
};

// The diagram test page: its model is kept as JSON text in the page's text area.
window.initGoJS = () => {
    const model = document.getElementById("mySavedModel");
    if (model && !model.value) {
        model.value = window.localStorage["goJSModel"] || "{}";
    }
    return "";
};
window.saveDiagram = () => {
    const model = document.getElementById("mySavedModel");
    window.localStorage["goJSModel"] = model ? model.value : "{}";
    return window.localStorage["goJSModel"];
};
window.loadDiagram = () => {
    const model = document.getElementById("mySavedModel");
    if (model) {
        model.value = window.localStorage["goJSModel"] || "{}";
    }
    return model ? model.value : "";
};
