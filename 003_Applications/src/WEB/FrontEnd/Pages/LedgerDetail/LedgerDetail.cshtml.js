// Ledger detail screen: the document rows of one account with their running balance, for a
// financial year and an optional date range, searchable and filterable by amount, printable.
import { createApp, ref, reactive, computed, onMounted, nextTick } from 'vue';
import { api } from '/FrontEnd/Pages/Shared/api.js';

const res = window.res;

// Folds text for searching: lower case, Persian and Arabic digits to Latin ones, Arabic yeh and
// kaf to Persian ones. Each character maps to one character, so match positions stay valid.
const fold = s => String(s ?? '').toLowerCase()
    .replace(/[۰-۹]/g, c => c.charCodeAt(0) - 0x6F0)
    .replace(/[٠-٩]/g, c => c.charCodeAt(0) - 0x660)
    .replace(/ي/g, 'ی').replace(/ك/g, 'ک');
const num = v => Number(v) || 0;
const fmt = v => num(v).toLocaleString('en-US', { maximumFractionDigits: 2 });
const esc = s => String(s ?? '').replace(/[&<>"']/g, c => '&#' + c.charCodeAt(0) + ';');
const sideClass = (v, kind) => kind + (v < 0 ? '--credit' : '--debit');
const sideText = v => v > 0 ? res.Debit : v < 0 ? res.Credit : '';
// yyyy/MM/dd with a month of 1-12 and a day of 1-31.
const validDate = d => /^\d{4}\/\d{2}\/\d{2}$/.test(d) && +d.slice(5, 7) >= 1 && +d.slice(5, 7) <= 12 && +d.slice(8) >= 1 && +d.slice(8) <= 31;

// Escaped text with every match of the folded query q wrapped in a highlight.
function mark(text, q) {
    const s = String(text ?? ''), f = fold(s);
    if (!q) return esc(s);
    let out = '', i = 0, j;
    while ((j = f.indexOf(q, i)) >= 0) {
        out += esc(s.slice(i, j)) + '<mark class="dm-highlight">' + esc(s.slice(j, j + q.length)) + '</mark>';
        i = j + q.length;
    }
    return out + esc(s.slice(i));
}

// The drop-down of an account field: the matching accounts, or a note that none matches.
const AccountSuggest = {
    props: ['items'],
    emits: ['pick'],
    setup: () => ({ res }),
    template: `
<ul v-if="items.length" class="dm-autocomplete-list">
  <li v-for="a in items" :key="a.id" class="dm-autocomplete-item" @mousedown.prevent="$emit('pick', a)">
    <span class="dm-autocomplete-item__code">{{ a.accountCode }}</span>
    <span class="dm-autocomplete-item__name">{{ a.accountName }}</span>
  </li>
</ul>
<div v-else class="dm-autocomplete-empty">{{ res.NoAccountFound }}</div>`
};

const template = `
<div class="dm-header dm-no-print">
  <div class="dm-header__title"><i class="ti ti-notebook"></i>{{ res.TitlePage }}</div>
  <button type="button" class="dm-btn dm-btn--ghost-light dm-btn--sm" :disabled="!report || !report.rows.length" @click="print">
    <i class="ti ti-printer"></i>{{ res.Print }}</button>
</div>

<div class="dm-card dm-no-print">
  <div class="dm-filter-grid">
    <div class="dm-filter-row dm-filter-row--accounts">
      <div v-for="f in ['Code', 'Name']" :key="f" class="dm-field dm-field--autocomplete">
        <label class="dm-field__label">{{ res['Account' + f] }}</label>
        <div :class="{ 'dm-input-group': f === 'Name' }">
          <div class="dm-autocomplete-wrap">
            <input class="dm-field__input" v-model="text[f]" :placeholder="res['Account' + f + 'Hint']" autocomplete="off"
              @focus="open = f" @input="typed(f)" @blur="leave(f)" @keydown.enter.prevent="pickFirst" @keydown.esc="open = ''">
            <account-suggest v-if="open === f" :items="suggestions" @pick="choose" />
          </div>
          <button v-if="f === 'Name'" type="button" class="dm-input-group__btn" :title="res.AccountList" @click="openModal"><i class="ti ti-list-search"></i></button>
        </div>
      </div>
    </div>
    <div class="dm-filter-row dm-filter-row--dates">
      <div class="dm-field">
        <label class="dm-field__label">{{ res.FinancialYear }}</label>
        <div class="dm-select-wrap">
          <select class="dm-field__input dm-select" v-model="yearId" :disabled="!years.length">
            <option v-for="y in years" :key="y.id" :value="y.id">{{ y.titleDate }}{{ y.state === 1 ? '' : ' (' + res.Closed + ')' }}</option>
          </select>
          <i class="ti ti-chevron-down dm-select-icon"></i>
        </div>
      </div>
      <div v-for="k in ['From', 'To']" :key="k" class="dm-field">
        <label class="dm-field__label">{{ res['Date' + k] }}</label>
        <div class="dm-input-icon-wrap">
          <input class="dm-field__input" v-model.trim="dates[k]" :placeholder="res.DateHint" maxlength="10" @keydown.enter="run">
          <i class="ti ti-calendar dm-input-icon"></i>
        </div>
      </div>
    </div>
  </div>
  <div class="dm-toolbar">
    <button type="button" class="dm-btn dm-btn--primary" :disabled="loading" @click="run"><i class="ti ti-player-play"></i>{{ res.Run }}</button>
    <span v-if="report" class="dm-balance-pill" :class="sideClass(report.previousBalance, 'dm-balance-pill')">
      {{ res.PreviousBalance }}: {{ fmt(Math.abs(report.previousBalance)) }} {{ sideText(report.previousBalance) }}</span>
  </div>
</div>

<div class="dm-card">
  <div v-if="report" class="dm-print-title">{{ printTitle }}</div>
  <div v-if="loading" class="dm-loading"><div class="dm-loading__spinner"></div>{{ res.Loading }}</div>
  <div v-else-if="!report" class="dm-empty"><i class="ti" :class="error ? 'ti-alert-triangle' : 'ti-report-search'"></i>{{ error || res.StartHint }}</div>
  <div v-else-if="!report.rows.length" class="dm-empty"><i class="ti ti-file-off"></i>{{ res.NoRows }}</div>
  <template v-else>
    <div class="dm-search-bar dm-no-print">
      <i class="ti ti-search"></i>
      <input v-model="q" :placeholder="res.SearchReport">
      <button v-if="q" type="button" class="dm-search-bar__clear" :title="res.ClearSearch" @click="q = ''"><i class="ti ti-x"></i></button>
      <span class="dm-search-bar__count">{{ shown.length }} {{ res.Of }} {{ report.rows.length }}</span>
      <button type="button" class="dm-filter-toggle" :class="{ 'dm-filter-toggle--active': showFilters }" @click="showFilters = !showFilters">
        <i class="ti ti-adjustments-horizontal"></i>{{ res.Filters }}
        <span v-if="activeFilters" class="dm-filter-toggle__badge">{{ activeFilters }}</span>
      </button>
    </div>

    <transition name="dm-filter-slide">
      <div v-if="showFilters" class="dm-filters-panel dm-no-print">
        <div class="dm-filter-section">
          <div class="dm-filter-section__title"><i class="ti ti-coins"></i>{{ res.AmountRange }}</div>
          <div class="dm-amount-cards">
            <div v-for="f in amountFilters" :key="f.key" class="dm-amount-card">
              <div class="dm-amount-card__title">{{ res[f.label] }}<span class="dm-chip" :class="'dm-chip--' + f.key">{{ f.count }}</span></div>
              <div v-if="!f.count" class="dm-amount-card__empty">{{ res.NoAmounts }}</div>
              <div v-else class="dm-rs">
                <div class="dm-rs__values">
                  <div v-for="s in ['min', 'max']" :key="s" class="dm-rs__value-box" :class="{ 'dm-rs__value-box--max': s === 'max' }">
                    <span class="dm-rs__value-label">{{ res[s === 'min' ? 'Min' : 'Max'] }}</span>
                    <input class="dm-rs__value-input" :value="fmt(f[s])" dir="ltr" @change="setBound(f, s, $event)">
                  </div>
                </div>
                <div class="dm-rs__track-wrap">
                  <div class="dm-rs__track"></div>
                  <div class="dm-rs__track-fill" :style="fill(f)"></div>
                  <input v-for="s in ['min', 'max']" :key="s" type="range" step="any" class="dm-rs__range" :class="'dm-rs__range--' + s"
                    :min="f.lo" :max="f.hi" :value="f[s]" @input="setBound(f, s, $event)">
                </div>
                <div class="dm-rs__bounds"><span>{{ fmt(f.lo) }}</span><span>{{ fmt(f.hi) }}</span></div>
              </div>
            </div>
          </div>
        </div>
        <div class="dm-filters-actions">
          <button type="button" class="dm-btn dm-btn--sm" :disabled="!activeFilters" @click="resetFilters"><i class="ti ti-filter-off"></i>{{ res.ResetFilters }}</button>
        </div>
      </div>
    </transition>

    <div class="dm-table-wrap">
      <table class="dm-table">
        <thead><tr>
          <th class="dm-th dm-th--center">{{ res.DocumentNo }}</th>
          <th class="dm-th dm-th--center">{{ res.Date }}</th>
          <th class="dm-th">{{ res.Description }}</th>
          <th v-for="k in ['Debit', 'Credit', 'Balance']" :key="k" class="dm-th">{{ res[k] }}<span class="dm-th__unit">{{ res.Rial }}</span></th>
          <th class="dm-th dm-th--center">{{ res.Type }}</th>
          <th class="dm-th">{{ res.Notes }}</th>
        </tr></thead>
        <tbody>
          <tr v-for="(r, i) in shown" :key="i" class="dm-row">
            <td class="dm-td dm-td--center" v-html="mark(r.documentNo, term)"></td>
            <td class="dm-td dm-td--center" v-html="mark(r.date, term)"></td>
            <td class="dm-td" v-html="mark(r.description, term)"></td>
            <td class="dm-td" v-html="mark(fmt(r.debit), term)"></td>
            <td class="dm-td" v-html="mark(fmt(r.credit), term)"></td>
            <td class="dm-td"><span class="dm-chip" :class="sideClass(num(r.balance), 'dm-chip')">{{ fmt(Math.abs(num(r.balance))) }}</span></td>
            <td class="dm-td dm-td--center">{{ r.type }}</td>
            <td class="dm-td dm-td--muted" v-html="mark(r.notes, term)"></td>
          </tr>
          <tr v-if="!shown.length"><td colspan="8" class="dm-empty"><i class="ti ti-filter-search"></i>{{ res.NoMatch }}</td></tr>
        </tbody>
        <tfoot><tr class="dm-tfoot-row">
          <td colspan="3"><span class="dm-tfoot-row__label"><i class="ti ti-sum"></i>{{ res.Total }}</span></td>
          <td v-for="k in ['debit', 'credit']" :key="k" class="dm-td--strong">{{ fmt(totals[k]) }}<span class="dm-tfoot-row__unit">{{ res.Rial }}</span></td>
          <td class="dm-td--strong">{{ fmt(Math.abs(num(closing.balance))) }}<span class="dm-tfoot-row__unit">{{ res.Rial }}</span></td>
          <td class="dm-td--center">{{ closing.type }}</td>
          <td class="dm-td--muted">{{ res.ClosingNote }}</td>
        </tr></tfoot>
      </table>
    </div>
  </template>
</div>

<div v-if="modal.open" class="dm-modal-overlay dm-no-print" @click.self="modal.open = false">
  <div class="dm-modal dm-modal--lg">
    <div class="dm-modal__header">
      <span><i class="ti ti-list-details"></i>{{ res.AccountList }}</span>
      <button type="button" class="dm-modal__close" :title="res.Close" @click="modal.open = false"><i class="ti ti-x"></i></button>
    </div>
    <div class="dm-modal__search">
      <i class="ti ti-search"></i>
      <input ref="modalSearch" v-model="modal.q" :placeholder="res.SearchAccounts" @keydown.esc="modal.open = false">
    </div>
    <div class="dm-modal__body dm-modal__body--table">
      <div class="dm-table-wrap">
        <table class="dm-table">
          <thead><tr>
            <th v-for="k in ['AccountCode', 'AccountName', 'GeneralAccount', 'SubAccount']" :key="k" class="dm-th">{{ res[k] }}</th>
          </tr></thead>
          <tbody>
            <tr v-for="a in modalAccounts" :key="a.id" class="dm-row dm-row--clickable" @click="choose(a)">
              <td class="dm-td dm-td--strong">{{ a.accountCode }}</td>
              <td class="dm-td">{{ a.accountName }}</td>
              <td class="dm-td dm-td--muted">{{ a.generalAccount }}</td>
              <td class="dm-td dm-td--muted">{{ a.subAccount }}</td>
            </tr>
          </tbody>
        </table>
        <div v-if="!modalAccounts.length" class="dm-empty"><i class="ti ti-mood-empty"></i>{{ res.NoAccountFound }}</div>
      </div>
    </div>
  </div>
</div>`;

createApp({
    template,
    components: { AccountSuggest },
    setup() {
        const years = ref([]), yearId = ref(null), accounts = ref([]);
        const account = ref(null), text = reactive({ Code: '', Name: '' }), open = ref('');
        const modal = reactive({ open: false, q: '' }), modalSearch = ref(null);
        const dates = reactive({ From: '', To: '' });
        const loading = ref(false), error = ref(''), report = ref(null);
        const q = ref(''), showFilters = ref(false), ranges = reactive({ debit: null, credit: null });

        // The accounts matching the field being typed in: by code prefix, or by a part of the name.
        const suggestions = computed(() => {
            const t = fold(text[open.value]).trim();
            return accounts.value.filter(a => open.value === 'Code'
                ? fold(a.accountCode).startsWith(t) : fold(a.accountName).includes(t)).slice(0, 50);
        });
        const modalAccounts = computed(() => {
            const t = fold(modal.q).trim();
            return accounts.value.filter(a => !t || fold([a.accountCode, a.accountName, a.generalAccount, a.subAccount].join(' ')).includes(t));
        });

        function choose(a) {
            account.value = a;
            text.Code = a.accountCode;
            text.Name = a.accountName;
            open.value = '';
            modal.open = false;
            report.value = null;
            error.value = '';
        }
        // Typing in one account field drops the chosen account and empties the other field.
        function typed(field) {
            account.value = null;
            text[field === 'Code' ? 'Name' : 'Code'] = '';
            open.value = field;
        }
        // Leaving the code field with exactly an account's code chooses that account.
        function leave(field) {
            if (open.value === field) open.value = '';
            const a = field === 'Code' && !account.value && accounts.value.find(x => fold(x.accountCode) === fold(text.Code).trim());
            if (a) choose(a);
        }
        function pickFirst() {
            if (open.value && suggestions.value.length) choose(suggestions.value[0]);
        }
        function openModal() {
            modal.q = '';
            modal.open = true;
            nextTick(() => modalSearch.value?.focus());
        }

        async function run() {
            const from = fold(dates.From), to = fold(dates.To);
            const problem = !account.value ? res.ChooseAccount
                : [from, to].some(d => d && !validDate(d)) ? res.BadDate
                : !from !== !to ? res.BothDates
                : from > to ? res.DateOrder : '';
            error.value = problem;
            report.value = null;
            if (problem) return;
            const p = new URLSearchParams({ accountId: account.value.id });
            if (yearId.value != null) p.set('financialYearId', yearId.value);
            if (from) { p.set('dateFrom', from); p.set('dateTo', to); }
            loading.value = true;
            try {
                const d = await api('Ledger/detail?' + p);
                const year = years.value.find(y => y.id === yearId.value);
                report.value = {
                    account: account.value, year: year?.titleDate, from, to,
                    previousBalance: num(d.previousBalance),
                    rows: (d.data || []).map(r => ({
                        ...r,
                        text: fold([r.documentNo, r.date, r.description, r.notes, r.type, r.debit, r.credit, fmt(r.debit), fmt(r.credit)].join(' '))
                    }))
                };
                q.value = '';
                resetFilters();
            } catch (e) {
                error.value = e.message || res.LoadError;
            } finally {
                loading.value = false;
            }
        }

        // A range card for each side: the bounds of its non-zero amounts and the chosen range.
        const amountFilters = computed(() => ['debit', 'credit'].map(key => {
            const values = (report.value?.rows || []).map(r => num(r[key])).filter(v => v > 0);
            const lo = values.length ? Math.min(...values) : 0, hi = values.length ? Math.max(...values) : 0;
            const [min, max] = ranges[key] || [lo, hi];
            return { key, label: key === 'debit' ? 'Debit' : 'Credit', count: values.length, lo, hi, min, max, active: min > lo || max < hi };
        }));
        const activeFilters = computed(() => amountFilters.value.filter(f => f.active).length);
        function setBound(f, side, e) {
            let v = Math.round(num(fold(e.target.value).replace(/[^\d.]/g, '')));
            v = Math.min(Math.max(v, f.lo), f.hi);
            v = side === 'min' ? Math.min(v, f.max) : Math.max(v, f.min);
            ranges[f.key] = side === 'min' ? [v, f.max] : [f.min, v];
            e.target.value = e.target.type === 'range' ? v : fmt(v);
        }
        function resetFilters() {
            ranges.debit = ranges.credit = null;
        }
        // The slider's filled part, measured from the right as the track runs right to left.
        const fill = f => {
            const pct = v => f.hi > f.lo ? (v - f.lo) / (f.hi - f.lo) * 100 : 0;
            return f.hi > f.lo ? { right: pct(f.min) + '%', left: 100 - pct(f.max) + '%' } : { right: 0, left: 0 };
        };

        // With amount filters on, a row is kept when it has an amount on a filtered side and each
        // such amount lies in its side's range.
        function inRanges(r) {
            const on = amountFilters.value.filter(f => f.active);
            const sides = on.filter(f => num(r[f.key]) > 0);
            return !on.length || (sides.length > 0 && sides.every(f => num(r[f.key]) >= f.min && num(r[f.key]) <= f.max));
        }
        const term = computed(() => fold(q.value).trim());
        const shown = computed(() => (report.value?.rows || []).filter(r => (!term.value || r.text.includes(term.value)) && inRanges(r)));
        const totals = computed(() => ({
            debit: shown.value.reduce((s, r) => s + num(r.debit), 0),
            credit: shown.value.reduce((s, r) => s + num(r.credit), 0)
        }));
        // The balance after the report's last row, whatever the search and filters show.
        const closing = computed(() => report.value?.rows.at(-1) || {});
        const printTitle = computed(() => {
            const r = report.value;
            return [res.TitlePage, r.account.accountCode + ' ' + r.account.accountName,
                r.year && res.FinancialYear + ' ' + r.year,
                r.from && res.DateFrom + ' ' + r.from + ' ' + res.DateTo + ' ' + r.to,
                res.PreviousBalance + ': ' + fmt(Math.abs(r.previousBalance)) + ' ' + sideText(r.previousBalance)
            ].filter(Boolean).join(' | ');
        });

        onMounted(async () => {
            try {
                [years.value, accounts.value] = await Promise.all([api('Ledger/financial-years'), api('Ledger/accounts')]);
                yearId.value = (years.value.find(y => y.state === 1) || years.value[0])?.id ?? null;
            } catch (e) {
                error.value = e.message || res.LoadError;
            }
        });

        return {
            res, fmt, num, mark, sideClass, sideText, print: () => window.print(),
            years, yearId, text, open, suggestions, modal, modalSearch, modalAccounts, dates,
            loading, error, report, q, term, showFilters, amountFilters, activeFilters, shown, totals, closing, printTitle,
            choose, typed, leave, pickFirst, openModal, run, setBound, resetFilters, fill
        };
    }
}).mount('#app');
