{"enable": 1, "adstype": 90, "picture": "promo_banner.png", "url": "http://127.0.0.1:8000/"}
