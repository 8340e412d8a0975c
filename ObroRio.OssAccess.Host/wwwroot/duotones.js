// The script of the Duotones UI kit: the functions InteropFunctions names under
// DtnsJs.interopFunctions and the globals its components call.
(function () {
    function notificationContainer() {
        var container = document.querySelector('.notifications');
        if (!container) {
            container = document.createElement('div');
            container.className = 'notifications';
            document.body.appendChild(container);
        }
        return container;
    }

    function icon(src) {
        var img = document.createElement('img');
        img.src = src;
        img.alt = '';
        return img;
    }

    window.DtnsJs = {
        interopFunctions: {
            // options: message, notificationType (info, success, warning, error), icon, closeIcon,
            // autocloseTimeout (ms, 0 keeps it open)
            triggerNotificaiton: function (options) {
                var notification = document.createElement('div');
                notification.className = 'notification ' + options.notificationType;
                notification.appendChild(icon(options.icon));
                var text = document.createElement('span');
                text.textContent = options.message;
                notification.appendChild(text);
                var close = document.createElement('button');
                close.className = 'notification-close';
                close.appendChild(icon(options.closeIcon));
                close.onclick = function () { notification.remove(); };
                notification.appendChild(close);
                notificationContainer().appendChild(notification);
                if (options.autocloseTimeout > 0) {
                    setTimeout(function () { notification.remove(); }, options.autocloseTimeout);
                }
            },

            // Pages the carousel by its width and shows "current of total".
            initCardsCarousel: function () {
                document.querySelectorAll('.cards-carousel').forEach(function (carousel) {
                    var slide = carousel.querySelector('.cards-carousel-slide');
                    if (!slide) return;
                    var update = function () {
                        var cards = slide.children.length;
                        var perPage = Math.max(1, Math.floor(slide.clientWidth / ((slide.firstElementChild || slide).clientWidth || 1)));
                        var page = Math.round(slide.scrollLeft / (slide.clientWidth || 1));
                        var current = carousel.querySelector('.current-cards');
                        var total = carousel.querySelector('.total-cards');
                        if (current) current.textContent = Math.min(cards, (page + 1) * perPage);
                        if (total) total.textContent = cards;
                        var prev = carousel.querySelector('.prev');
                        var next = carousel.querySelector('.next');
                        if (prev) prev.classList.toggle('disabled', slide.scrollLeft <= 0);
                        if (next) next.classList.toggle('disabled', slide.scrollLeft + slide.clientWidth >= slide.scrollWidth);
                    };
                    var prev = carousel.querySelector('.prev');
                    var next = carousel.querySelector('.next');
                    if (prev) prev.onclick = function () { slide.scrollBy({ left: -slide.clientWidth }); setTimeout(update, 300); };
                    if (next) next.onclick = function () { slide.scrollBy({ left: slide.clientWidth }); setTimeout(update, 300); };
                    update();
                });
            },

            // Enables the button data-validation-live="x" once the input whose
            // data-validation-live-target is "x" holds its data-validation-live-value.
            initInputValidationLive: function () {
                document.querySelectorAll('[data-validation-live-target]').forEach(function (input) {
                    var target = input.getAttribute('data-validation-live-target');
                    var expected = input.getAttribute('data-validation-live-value');
                    input.oninput = function () {
                        document.querySelectorAll('[data-validation-live="' + target + '"]').forEach(function (button) {
                            button.disabled = input.value !== expected;
                        });
                    };
                });
            },

            // Lets an edited table row grow with its text areas.
            initTableEditHeight: function (element) {
                if (!element) return;
                element.querySelectorAll('textarea').forEach(function (area) {
                    var fit = function () { area.style.height = 'auto'; area.style.height = area.scrollHeight + 'px'; };
                    area.oninput = fit;
                    fit();
                });
            },

            // Shows data-tt-content (markup) in a tooltip while the pointer is on the element.
            initTooltips: function () {
                document.querySelectorAll('[data-tt-content]').forEach(function (element) {
                    if (element.dataset.ttReady) return;
                    element.dataset.ttReady = 'true';
                    var tooltip;
                    element.addEventListener('mouseover', function () {
                        tooltip = document.createElement('div');
                        tooltip.className = 'tooltip';
                        tooltip.innerHTML = element.getAttribute('data-tt-content');
                        document.body.appendChild(tooltip);
                        var rect = element.getBoundingClientRect();
                        tooltip.style.left = (rect.left + window.scrollX) + 'px';
                        tooltip.style.top = (rect.top + window.scrollY - tooltip.offsetHeight - 4) + 'px';
                    });
                    element.addEventListener('mouseout', function () {
                        if (tooltip) tooltip.remove();
                    });
                });
            },

            initKebabMenu: function () {
            }
        }
    };

    // Calls back the component when the event happens outside its element. Once the element has
    // left the page (its component is gone), the listener removes itself.
    window.AddEventListener = function (eventName, element, dotNetRef) {
        document.addEventListener(eventName, function listener(e) {
            if (!element || !element.isConnected) {
                document.removeEventListener(eventName, listener);
            } else if (!element.contains(e.target)) {
                dotNetRef.invokeMethodAsync('Callback');
            }
        });
    };

    // Whether the focus is inside the element; false for an element that is gone.
    window.HasActiveElement = function (element) {
        return !!element && element.contains(document.activeElement);
    };

    // Takes the focus from the element and from what holds it beside the element (a typeahead's
    // option list takes it when an option is clicked); focus elsewhere stays.
    window.Blur = function (element) {
        var active = document.activeElement;
        if (element && element.parentElement && element.parentElement.contains(active)) active.blur();
    };
})();
