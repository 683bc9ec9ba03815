// Calls the web program's API with the signed-in user's token. A call that answers 401 sends the
// user to the sign-in screen; any other failure throws an Error carrying the answer's message.
export async function api(path, { method = 'GET', body } = {}) {
    const response = await fetch('/api/' + path, {
        method,
        headers: { 'Content-Type': 'application/json', Authorization: 'Bearer ' + (localStorage.getItem('accessToken') || '') },
        body: body === undefined ? undefined : JSON.stringify(body)
    });
    if (response.status === 401) {
        location.href = '/Login/Login?returnUrl=' + encodeURIComponent(location.pathname);
        throw new Error(response.statusText);
    }
    const data = await response.json().catch(() => null);
    if (!response.ok)
        throw Object.assign(new Error(data?.message || response.statusText), { status: response.status, data });
    return data;
}
