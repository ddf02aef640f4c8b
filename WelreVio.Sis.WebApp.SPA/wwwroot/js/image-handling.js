// Shows an image streamed from .NET in the img element with the given id.
export async function setImageUsingStreaming(imageElementId, imageStream) {
    const buffer = await imageStream.arrayBuffer();
    const url = URL.createObjectURL(new Blob([buffer]));
    const image = document.getElementById(imageElementId);
    if (image) {
        image.onload = () => URL.revokeObjectURL(url);
        image.src = url;
    }
}
