import { createApp, ref, onMounted } from 'vue';

// The sign-in calls use plain fetch: api() would turn a refused sign-in (401) into a redirect here.
async function call(path, body) {
    const response = await fetch('/api/Security/' + path, body && {
        method: 'POST', headers: { 'Content-Type': 'application/json' }, body: JSON.stringify(body)
    });
    const data = await (path === 'public-key' ? response.text() : response.json().catch(() => null));
    if (!response.ok)
        throw new Error(data?.message || res.LoginFailed);
    return data;
}

// RSA-OAEP (SHA-256) encryption of the text with the server's SPKI PEM key, as base64.
async function encrypt(pem, text) {
    const der = Uint8Array.from(atob(pem.replace(/-----[^-]+-----|\s/g, '')), c => c.charCodeAt(0));
    const key = await crypto.subtle.importKey('spki', der, { name: 'RSA-OAEP', hash: 'SHA-256' }, false, ['encrypt']);
    const bytes = new Uint8Array(await crypto.subtle.encrypt({ name: 'RSA-OAEP' }, key, new TextEncoder().encode(text)));
    return btoa(String.fromCharCode(...bytes));
}

createApp({
    template: `
<form class="lg-card" @submit.prevent="signIn">
    <h2 class="lg-title">{{ res.TitlePage }}</h2>
    <label class="lg-field">{{ res.UserName }}
        <select class="lg-input" v-model="userId">
            <option value="" disabled>{{ res.SelectUser }}</option>
            <option v-for="u in users" :key="u.id" :value="u.id">{{ u.userName }}</option>
        </select>
    </label>
    <label class="lg-field">{{ res.Password }}
        <input class="lg-input" type="password" v-model="password" autocomplete="current-password">
    </label>
    <button class="lg-btn" :disabled="busy || !userId || !password">{{ busy ? res.SigningIn : res.SignIn }}</button>
    <div class="lg-error" v-if="error" dir="auto">{{ error }}</div>
</form>`,
    setup() {
        const users = ref([]), userId = ref(''), password = ref(''), busy = ref(false), error = ref('');

        onMounted(async () => {
            try {
                users.value = await call('user-names');
            } catch (e) {
                error.value = e.message;
            }
        });

        // The page asked for (local paths only), else the first screen of the user's menu.
        function target(menu) {
            const returnUrl = new URLSearchParams(location.search).get('returnUrl');
            if (/^\/(?![/\\])/.test(returnUrl || ''))
                return returnUrl;
            return menu.flatMap(group => group.children || []).find(node => node.url)?.url || '/';
        }

        async function signIn() {
            busy.value = true;
            error.value = '';
            try {
                const encrypted = await encrypt(await call('public-key'), password.value);
                const result = await call('login', { userName: userId.value, password: encrypted });
                const menu = result.menuNavigation || [];
                localStorage.setItem('accessToken', result.accessToken);
                localStorage.setItem('refreshToken', result.refreshToken);
                localStorage.setItem('menuNavigation', JSON.stringify(menu));
                location.replace(target(menu));
            } catch (e) {
                error.value = e.message;
                password.value = '';
                busy.value = false;
            }
        }

        return { res: window.res, users, userId, password, busy, error, signIn };
    }
}).mount('#app');
