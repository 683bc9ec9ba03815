// Goods inventory: the goods of a quick-access group (or all goods) with their stock and sale price,
// searched, filtered, sorted and paged in the browser.
import { createApp, ref, reactive, computed, watch, nextTick } from 'vue';
import { api } from '/FrontEnd/Pages/Shared/api.js';

const res = window.res;

const numberFormat = new Intl.NumberFormat('fa-IR');
const fmt = n => numberFormat.format(n);

// Folds Arabic ye/kaf into Persian and Persian/Arabic digits into Latin ones, one character for one,
// so that a match found in the folded text has the same place in the original.
const fold = s => String(s).toLowerCase().replace(/[يك۰-۹٠-٩]/g, c =>
    c === 'ي' ? 'ی' : c === 'ك' ? 'ک' : String((c.charCodeAt(0) - 0x660) % 0x90));

const escapeHtml = s => String(s).replace(/[&<>"']/g, c => '&#' + c.charCodeAt(0) + ';');

// Two-sided range slider over [lo, hi] with a value box for each end; the value is [from, to].
const RangeSlider = {
    props: { lo: Number, hi: Number, modelValue: Array },
    emits: ['update:modelValue'],
    setup(props, { emit }) {
        const clamp = v => Math.min(Math.max(v, props.lo), props.hi);
        const value = computed(() => [clamp(props.modelValue[0] ?? props.lo), clamp(props.modelValue[1] ?? props.hi)]);
        const percent = v => (v - props.lo) / (props.hi - props.lo) * 100;
        // The track runs right to left, like the page.
        const fill = computed(() => ({ right: percent(value.value[0]) + '%', left: (100 - percent(value.value[1])) + '%' }));
        // Sets one end from its input, kept within the bounds and on its own side of the other end;
        // the input shows the value kept even when the model does not change.
        function set(end, input) {
            let v = Math.round(Number(input.value));
            if (input.value === '' || isNaN(v)) v = end ? props.hi : props.lo;
            v = clamp(v);
            const [from, to] = value.value;
            const next = end ? [from, Math.max(v, from)] : [Math.min(v, to), to];
            input.value = next[end];
            emit('update:modelValue', next);
        }
        return { res, fmt, value, fill, set };
    },
    template: `
<div class="dm-rs">
    <div class="dm-rs__values">
        <label v-for="end in [0, 1]" class="dm-rs__value-box" :class="{ 'dm-rs__value-box--max': end }">
            <span class="dm-rs__value-label">{{ end ? res.To : res.From }}</span>
            <input class="dm-rs__value-input" type="number" :value="value[end]" @change="set(end, $event.target)">
        </label>
    </div>
    <div class="dm-rs__track-wrap">
        <div class="dm-rs__track"></div>
        <div class="dm-rs__track-fill" :style="fill"></div>
        <input v-for="end in [0, 1]" class="dm-rs__range" :class="end ? 'dm-rs__range--max' : 'dm-rs__range--min'" type="range"
               :min="lo" :max="hi" :value="value[end]" @input="set(end, $event.target)">
    </div>
    <div class="dm-rs__bounds"><span>{{ fmt(lo) }}</span><span>{{ fmt(hi) }}</span></div>
</div>`
};

const stockTests = {
    all: () => true,
    inStock: s => s > 0,
    outOfStock: s => s === 0,
    negative: s => s < 0
};

const emptyFilters = () => ({ status: 'all', supply: [null, null], priceForush: [null, null] });
const copyFilters = f => ({ status: f.status, supply: [...f.supply], priceForush: [...f.priceForush] });

createApp({
    components: { RangeSlider },
    setup() {
        const categories = ref([]);
        const groupId = ref(null);
        const items = ref([]);
        const loading = ref(true);
        const error = ref('');
        const search = ref('');
        const showFilters = ref(false);
        const draft = reactive(emptyFilters());
        const applied = ref(emptyFilters());
        const sort = reactive({ key: 'code', desc: false });
        const pageSize = ref(10);
        const page = ref(1);
        const printing = ref(false);

        const columns = [
            { key: 'code', label: res.Code },
            { key: 'name', label: res.Name },
            { key: 'technicalCode', label: res.TechnicalCode },
            { key: 'supply', label: res.Supply, center: true },
            { key: 'priceForush', label: res.Price, unit: res.Rial, center: true }
        ];
        const ranges = [
            { key: 'supply', label: res.StockRange, icon: 'ti-box' },
            { key: 'priceForush', label: res.PriceRange, icon: 'ti-coin' }
        ];

        let lastLoad = 0;
        async function load() {
            const current = ++lastLoad;
            loading.value = true;
            error.value = '';
            try {
                const list = await api('KalaInventory' + (groupId.value === null ? '' : '?groupKalaId=' + groupId.value));
                if (current === lastLoad) items.value = list;
            } catch (e) {
                if (current === lastLoad) { items.value = []; error.value = e.message; }
            } finally {
                if (current === lastLoad) loading.value = false;
            }
        }

        function selectGroup(id) {
            if (groupId.value === id) return;
            groupId.value = id;
            load();
        }

        // Whole-number bounds of each range over the loaded goods.
        const bounds = computed(() => Object.fromEntries(ranges.map(({ key }) => {
            const values = items.value.map(k => k[key]);
            return [key, values.length ? [Math.floor(Math.min(...values)), Math.ceil(Math.max(...values))] : [0, 0]];
        })));

        const query = computed(() => fold(search.value.trim()));

        const filtered = computed(() => {
            const f = applied.value;
            const inRange = (v, [from, to]) => (from === null || v >= from) && (to === null || v <= to);
            const list = items.value.filter(k =>
                stockTests[f.status](k.supply) && inRange(k.supply, f.supply) && inRange(k.priceForush, f.priceForush) &&
                (!query.value || [k.code, k.name, k.technicalCode].some(t => fold(t).includes(query.value))));
            const { key, desc } = sort;
            return list.sort((a, b) => {
                const order = typeof a[key] === 'number' ? a[key] - b[key] : a[key].localeCompare(b[key], 'fa', { numeric: true });
                return desc ? -order : order;
            });
        });

        const activeFilterCount = computed(() => {
            const f = applied.value;
            return (f.status !== 'all') + ranges.filter(({ key }) => f[key].some(v => v !== null)).length;
        });

        const pageCount = computed(() => Math.max(1, Math.ceil(filtered.value.length / pageSize.value)));
        const pageRows = computed(() => printing.value ? filtered.value
            : filtered.value.slice((page.value - 1) * pageSize.value, page.value * pageSize.value));
        // First and previous, at most five page numbers around the current page, next and last.
        const pager = computed(() => {
            const first = Math.max(1, Math.min(page.value - 2, pageCount.value - 4));
            return [
                { to: 1, icon: 'ti-chevrons-right', title: res.FirstPage },
                { to: page.value - 1, icon: 'ti-chevron-right', title: res.PreviousPage },
                ...Array.from({ length: Math.min(5, pageCount.value) }, (_, i) => ({ to: first + i })),
                { to: page.value + 1, icon: 'ti-chevron-left', title: res.NextPage },
                { to: pageCount.value, icon: 'ti-chevrons-left', title: res.LastPage }
            ];
        });
        const pageInfo = computed(() => {
            const total = filtered.value.length;
            return res.PageInfo.replace('{0}', fmt((page.value - 1) * pageSize.value + 1))
                .replace('{1}', fmt(Math.min(page.value * pageSize.value, total))).replace('{2}', fmt(total));
        });
        watch([search, applied, pageSize, items], () => { page.value = 1; });

        function toggleFilters() {
            showFilters.value = !showFilters.value;
            if (showFilters.value) Object.assign(draft, copyFilters(applied.value));
        }

        // A range end left at its bound filters nothing, so it is kept empty.
        function applyFilters() {
            const f = copyFilters(draft);
            for (const { key } of ranges) {
                const [lo, hi] = bounds.value[key];
                if (f[key][0] !== null && f[key][0] <= lo) f[key][0] = null;
                if (f[key][1] !== null && f[key][1] >= hi) f[key][1] = null;
            }
            applied.value = f;
        }

        function clearFilters() {
            Object.assign(draft, emptyFilters());
            applied.value = emptyFilters();
        }

        function sortBy(key) {
            sort.desc = sort.key === key && !sort.desc;
            sort.key = key;
        }

        function sortIcon(key) {
            return sort.key !== key ? 'ti-arrows-sort' : sort.desc ? 'ti-sort-descending' : 'ti-sort-ascending';
        }

        // The cell's text with the search matches marked.
        function mark(text) {
            const q = query.value;
            if (!q) return escapeHtml(text);
            const folded = fold(text);
            let html = '', at = 0, found;
            while ((found = folded.indexOf(q, at)) >= 0) {
                html += escapeHtml(text.slice(at, found)) + '<span class="dm-highlight">' + escapeHtml(text.slice(found, found + q.length)) + '</span>';
                at = found + q.length;
            }
            return html + escapeHtml(text.slice(at));
        }

        // Prints every row that passes the search and filters, not only the page shown.
        async function print() {
            printing.value = true;
            await nextTick();
            window.print();
            printing.value = false;
        }

        api('KalaInventory/categories').then(list => { categories.value = list; }, e => { error.value = e.message; });
        load();

        return {
            res, fmt, categories, groupId, loading, error, search, showFilters, draft, sort, pageSize, page,
            columns, ranges, bounds, filtered, activeFilterCount, pageCount, pageRows, pager, pageInfo,
            selectGroup, toggleFilters, applyFilters, clearFilters, sortBy, sortIcon, mark, print
        };
    },
    template: `
<div class="dm-header">
    <div class="dm-header__title"><i class="ti ti-packages"></i>{{ res.KalaInventory_Title }}</div>
    <button class="dm-btn dm-btn--sm dm-btn--ghost-light dm-no-print" :disabled="!filtered.length" @click="print">
        <i class="ti ti-printer"></i>{{ res.Print }}
    </button>
</div>

<div class="dm-card">
    <div class="dm-categories dm-no-print">
        <button class="dm-category-chip" :class="{ 'dm-category-chip--active': groupId === null }" @click="selectGroup(null)">{{ res.AllCategories }}</button>
        <button v-for="c in categories" :key="c.id" class="dm-category-chip" :class="{ 'dm-category-chip--active': groupId === c.id }"
                :title="c.code" @click="selectGroup(c.id)">{{ c.name }}</button>
    </div>

    <div class="dm-toolbar dm-no-print">
        <div class="dm-search-bar">
            <i class="ti ti-search"></i>
            <input v-model="search" :placeholder="res.SearchPlaceholder">
            <button v-if="search" class="dm-search-bar__clear" :title="res.ClearSearch" @click="search = ''"><i class="ti ti-x"></i></button>
        </div>
        <span v-if="search.trim()" class="dm-search-bar__count">{{ fmt(filtered.length) }} {{ res.SearchMatches }}</span>
        <button class="dm-filter-toggle" :class="{ 'dm-filter-toggle--active': showFilters }" @click="toggleFilters">
            <i class="ti ti-adjustments-horizontal"></i>{{ res.AdvancedFilter }}
            <span v-if="activeFilterCount" class="dm-filter-toggle__badge">{{ fmt(activeFilterCount) }}</span>
        </button>
        <div class="dm-toolbar__spacer"></div>
        <label class="dm-page-size">
            <i class="ti ti-list-numbers"></i>
            <span class="dm-page-size__label">{{ res.RowsPerPage }}</span>
            <span class="dm-select-wrap">
                <select v-model.number="pageSize" class="dm-select dm-select--sm">
                    <option v-for="n in [10, 25, 50, 100]" :key="n" :value="n">{{ fmt(n) }}</option>
                </select>
                <i class="ti ti-chevron-down dm-select-icon"></i>
            </span>
        </label>
    </div>

    <transition name="dm-filter-slide">
        <div v-if="showFilters" class="dm-filters-panel dm-no-print">
            <div class="dm-filter-section">
                <div class="dm-filter-section__title"><i class="ti ti-filter"></i>{{ res.FilterGoods }}</div>
                <div class="dm-filters-grid">
                    <div class="dm-filter-field">
                        <label for="dm-stock-status">{{ res.StockStatus }}</label>
                        <div class="dm-select-wrap">
                            <select id="dm-stock-status" v-model="draft.status" class="dm-select">
                                <option value="all">{{ res.StatusAll }}</option>
                                <option value="inStock">{{ res.StatusInStock }}</option>
                                <option value="outOfStock">{{ res.StatusOutOfStock }}</option>
                                <option value="negative">{{ res.StatusNegative }}</option>
                            </select>
                            <i class="ti ti-chevron-down dm-select-icon"></i>
                        </div>
                    </div>
                </div>
            </div>
            <div class="dm-filter-section">
                <div class="dm-filter-section__title"><i class="ti ti-arrows-horizontal"></i>{{ res.Ranges }}</div>
                <div class="dm-amount-cards">
                    <div v-for="r in ranges" :key="r.key" class="dm-amount-card">
                        <div class="dm-amount-card__title"><i class="ti" :class="r.icon"></i>{{ r.label }}</div>
                        <div v-if="bounds[r.key][0] === bounds[r.key][1]" class="dm-amount-card__empty">{{ res.NoRange }}</div>
                        <range-slider v-else v-model="draft[r.key]" :lo="bounds[r.key][0]" :hi="bounds[r.key][1]"></range-slider>
                    </div>
                </div>
            </div>
            <div class="dm-filters-actions">
                <button class="dm-btn dm-btn--sm" @click="applyFilters"><i class="ti ti-check"></i>{{ res.ApplyFilters }}</button>
                <button class="dm-btn dm-btn--sm" @click="clearFilters"><i class="ti ti-x"></i>{{ res.ClearFilters }}</button>
            </div>
        </div>
    </transition>

    <div v-if="loading" class="dm-loading"><div class="dm-loading__spinner"></div>{{ res.Loading }}</div>
    <div v-else-if="!filtered.length" class="dm-empty"><i class="ti ti-package-off"></i>{{ error || res.NoItems }}</div>
    <template v-else>
        <div class="dm-table-wrap">
            <table class="dm-table">
                <thead>
                    <tr>
                        <th v-for="c in columns" :key="c.key" class="dm-th dm-th--sortable" :class="{ 'dm-th--center': c.center }" @click="sortBy(c.key)">
                            {{ c.label }}<i class="ti dm-th__sort-icon dm-no-print" :class="sortIcon(c.key)"></i>
                            <span v-if="c.unit" class="dm-th__unit">{{ c.unit }}</span>
                        </th>
                    </tr>
                </thead>
                <tbody>
                    <tr v-for="k in pageRows" :key="k.id" class="dm-row">
                        <td class="dm-td dm-td--strong" v-html="mark(k.code)"></td>
                        <td class="dm-td" v-html="mark(k.name)"></td>
                        <td class="dm-td dm-td--muted" v-html="mark(k.technicalCode)"></td>
                        <td class="dm-td dm-td--center"><span class="dm-chip" :style="k.supply < 0 ? 'color:#c0392b' : ''">{{ fmt(k.supply) }}</span></td>
                        <td class="dm-td dm-td--center">{{ fmt(k.priceForush) }}</td>
                    </tr>
                </tbody>
            </table>
        </div>
        <div class="dm-pagination dm-no-print">
            <span class="dm-pagination__info">{{ pageInfo }}</span>
            <div class="dm-pagination__controls">
                <button v-for="(b, i) in pager" :key="i" class="dm-btn dm-btn--sm dm-pagination__page-btn" :title="b.title"
                        :class="{ 'dm-pagination__page-btn--active': !b.icon && b.to === page }"
                        :disabled="b.icon && (b.to === page || b.to < 1 || b.to > pageCount)" @click="page = b.to">
                    <i v-if="b.icon" class="ti" :class="b.icon"></i><template v-else>{{ fmt(b.to) }}</template>
                </button>
            </div>
        </div>
    </template>
</div>`
}).mount('#app');
